using System.Collections;
using UnityEngine;

/// <summary>
/// The totem's dialog with two pages: the gacha (summoning dinos) and the totem's skins, switched
/// by the tab buttons. An NPC beside it speaks lines in a bubble (npcSpeaks).
/// </summary>
public class TotemEditDialog : UIDialog
{
	private DatabaseManager dbManager;

	public GachaPage gachaPage;
	public ChangeTotemSkinPage changeSkinPage;
	public UIEventListener gachaTab;
	public UIEventListener skinTab;
	public TextMeshEx titleLabel;
	public UIIcon npcBubble;
	public TextMeshEx npcText;

	/// <summary>The totem shown; set before show.</summary>
	public Totem totem;

	public override void initialize()
	{
		base.initialize();
		dbManager = DatabaseManager.getRuntime();
		gachaPage.initialize();
		if (changeSkinPage != null)
			changeSkinPage.initialize();
		if (gachaTab != null)
		{
			gachaTab.OnTapDelegateList += showGachaPage;
			gachaTab.OnPressEndDelegateList += showGachaPage;
		}
		if (skinTab != null)
		{
			skinTab.OnTapDelegateList += showSkinPage;
			skinTab.OnPressEndDelegateList += showSkinPage;
		}
		// The cancel button leaves the totem's dialog.
		Transform cancel = transform.Find("ButtonCancel");
		HouseDialogs houseDialogs = transform.parent.GetComponent<HouseDialogs>();
		if (cancel != null && houseDialogs != null)
		{
			UIEventListener l = cancel.GetComponent<UIEventListener>();
			l.OnTapDelegateList += houseDialogs.exit.turnOn;
			l.OnPressEndDelegateList += houseDialogs.exit.turnOn;
		}
		hide();
	}

	/// <summary>Opens on the gacha page with the NPC quiet.</summary>
	public override void show()
	{
		base.show();
		updateInfo();
		showGachaPage(null);
		npcSpeaks(string.Empty, -1f);
	}

	public void updateInfo()
	{
		if (titleLabel != null)
			titleLabel.setText(dbManager.localeString("dialogs", "totem", "title"));
	}

	void showGachaPage(GameObject go)
	{
		if (changeSkinPage != null)
			changeSkinPage.hide();
		gachaPage.show();
	}

	void showSkinPage(GameObject go)
	{
		gachaPage.hide();
		if (changeSkinPage != null)
			changeSkinPage.show();
	}

	/// <summary>
	/// Shows the line in the NPC's bubble; an empty line hides it. A positive duration hides it
	/// again after that many seconds, a negative one keeps it until the next line.
	/// </summary>
	public void npcSpeaks(string line, float duration)
	{
		StopCoroutine("hideNpcBubbleLater");
		if (string.IsNullOrEmpty(line))
		{
			npcBubble.hide();
			return;
		}
		npcText.setText(line);
		npcBubble.show();
		if (duration > 0f)
			StartCoroutine("hideNpcBubbleLater", duration);
	}

	IEnumerator hideNpcBubbleLater(float duration)
	{
		yield return new WaitForSeconds(duration);
		npcBubble.hide();
	}
}
