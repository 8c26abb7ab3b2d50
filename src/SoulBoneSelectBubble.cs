using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A bubble listing the soul-bone kinds to filter by: All and the eight kinds. open shows it with
/// the current choice marked and ends when a kind is tapped (which goes to the callback) or the
/// bubble is tapped outside the buttons. Children Kind0 (All) to Kind8 are the buttons.
/// </summary>
public class SoulBoneSelectBubble : UIComponent
{
	private DatabaseManager dbManager;
	private UIComponent[] kindButtons = new UIComponent[9];
	private bool closing;
	private SoulBoneName selected;

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		for (int i = 0; i < kindButtons.Length; i++)
		{
			Transform t = transform.Find("Kind" + i);
			if (t == null)
				continue;
			kindButtons[i] = t.GetComponent<UIComponent>();
			SoulBoneName kind = i == 0 ? SoulBoneName.All : (SoulBoneName)i;
			TextMeshEx label = t.Find("Label") != null ? t.Find("Label").GetComponent<TextMeshEx>() : null;
			if (label != null)
				label.setText(i == 0 ? dbManager.localeString("dialogs", "soulBone", "all") : SoulBoneInfoObject.getSoulBoneTitleName(kind));
			UIEventListener l = t.GetComponent<UIEventListener>();
			if (l != null)
			{
				VoidDelegate choose = go => { selected = kind; closing = true; };
				l.OnTapDelegateList += choose;
				l.OnPressEndDelegateList += choose;
			}
		}
		UIEventListener own = GetComponent<UIEventListener>();
		if (own != null)
		{
			own.OnTapDelegateList += close;
			own.OnPressEndDelegateList += close;
		}
		hide();
	}

	void close(GameObject go)
	{
		closing = true;
	}

	public IEnumerator open(SoulBoneName current, Action<SoulBoneName> onSelected)
	{
		selected = current;
		closing = false;
		show();
		for (int i = 0; i < kindButtons.Length; i++)
		{
			if (kindButtons[i] == null)
				continue;
			SoulBoneName kind = i == 0 ? SoulBoneName.All : (SoulBoneName)i;
			kindButtons[i].color = kind == current ? Color.white : new Color(0.6f, 0.6f, 0.6f, 1f);
		}
		gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
		while (!closing)
			yield return null;
		hide();
		if (onSelected != null)
			onSelected(selected);
	}
}
