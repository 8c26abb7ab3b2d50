using UnityEngine;

/// <summary>
/// The bubble of the soul-equip window that recommends dino sets. Choosing a set's button keeps
/// the window's soul list to the set's dinos and closes the bubble.
/// </summary>
public class SoulFilterBubble : UIComponent
{
	private SoulEquipDialog soulEquipDialog;

	/// <summary>The set chosen last; -1 for none.</summary>
	public int selectedSetID = -1;

	public void initialize(SoulEquipDialog soulEquipDialog)
	{
		this.soulEquipDialog = soulEquipDialog;
		hide();
	}

	public void onSetBtnPressed(int setID)
	{
		// Pressing the chosen set again clears the choice.
		selectedSetID = selectedSetID == setID ? -1 : setID;
		soulEquipDialog.filterSetID = selectedSetID;
		hide();
		soulEquipDialog.updateInfo();
	}
}
