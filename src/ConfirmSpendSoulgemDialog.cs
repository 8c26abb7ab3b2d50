using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Asks before soul gems are spent: a yes/no dialog with the cost and an optional hint. open waits
/// for the player and hands res yes (1) or no (0).
/// </summary>
public class ConfirmSpendSoulgemDialog : YesNoDialog
{
	private TextMeshEx costLabel;
	private TextMeshEx hintLabel;

	public override void initialize()
	{
		costLabel = transform.Find("CostLabel").GetComponent<TextMeshEx>();
		hintLabel = transform.Find("HintLabel").GetComponent<TextMeshEx>();
		base.initialize();
	}

	public IEnumerator open(string text, int soulgemCost, string hint, Action<int> res)
	{
		costLabel.setText(soulgemCost.ToString());
		hintLabel.setText(hint);
		DatabaseManager db = DatabaseManager.getRuntime();
		show(string.Format(text, soulgemCost), db.localeString("dialogs", "confirm"), db.localeString("dialogs", "cancel"));

		while (result == -1) {
			yield return null;
		}
		res(result);
	}
}
