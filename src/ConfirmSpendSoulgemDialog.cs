using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Asks before soul gems are spent: the text, the cost and an optional hint. open waits for the
/// player and hands res yes (1) or no (0).
/// </summary>
public class ConfirmSpendSoulgemDialog : UIDialog
{
	private TextMeshEx label;
	private TextMeshEx costLabel;
	private TextMeshEx hintLabel;
	private UIButton yesBtn;
	private UIButton noBtn;

	public const int yes = 1;
	public const int no = 0;

	public int result = -1;

	public override void initialize()
	{
		label = transform.Find("Label").GetComponent<TextMeshEx>();
		costLabel = transform.Find("CostLabel").GetComponent<TextMeshEx>();
		hintLabel = transform.Find("HintLabel").GetComponent<TextMeshEx>();
		yesBtn = transform.Find("YesButton").GetComponent<UIButton>();
		yesBtn.GetComponent<UIEventListener>().OnTapDelegateList += onYes;
		yesBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += onYes;
		noBtn = transform.Find("NoButton").GetComponent<UIButton>();
		noBtn.GetComponent<UIEventListener>().OnTapDelegateList += onNo;
		noBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += onNo;

		hide();
	}

	private void Update()
	{
		if (!isHiding()) {
			trackCamera();
		}
	}

	private void trackCamera()
	{
		Vector3 pos = Camera.main.transform.position;
		pos.z++;
		transform.position = pos;
	}

	public IEnumerator open(string text, int soulgemCost, string hint, Action<int> res)
	{
		trackCamera();
		label.setText(text);
		costLabel.setText(soulgemCost.ToString());
		hintLabel.setText(hint);

		result = -1;
		show();

		while (result == -1) {
			yield return null;
		}
		res(result);
	}

	public override void show()
	{
		label.renderer.enabled = true;
		base.show();
	}

	public override void hide()
	{
		label.renderer.enabled = false;
		base.hide();
	}

	public void onYes(GameObject go)
	{
		result = yes;
		hide();
	}

	public void onNo(GameObject go)
	{
		result = no;
		hide();
	}
}
