using UnityEngine;

/// <summary>
/// The bubble of the soul-bone editor about the chosen bone (in the list or in the set): its
/// kind, slot, stars, level and effects, with buttons to enhance it and to equip or unequip it.
/// Children: Title, Desc (TextMeshEx), ButtonEnhance and ButtonEquip (with a Label).
/// </summary>
public class SoulBoneInfoBubble : UIComponent
{
	private DatabaseManager dbManager;
	private SoulBoneEditDialog editDialog;
	private TextMeshEx title;
	private TextMeshEx desc;
	private TextMeshEx equipLabel;

	public void initialize(SoulBoneEditDialog editDialog)
	{
		dbManager = DatabaseManager.getRuntime();
		this.editDialog = editDialog;
		title = transform.Find("Title").GetComponent<TextMeshEx>();
		desc = transform.Find("Desc").GetComponent<TextMeshEx>();
		Transform equip = transform.Find("ButtonEquip");
		equipLabel = equip.Find("Label").GetComponent<TextMeshEx>();

		UIEventListener l = transform.Find("ButtonEnhance").GetComponent<UIEventListener>();
		l.OnTapDelegateList += enhance;
		l.OnPressEndDelegateList += enhance;
		transform.Find("ButtonEnhance/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "soulBone", "enhance", "title"));
		l = equip.GetComponent<UIEventListener>();
		l.OnTapDelegateList += equipOrUnequip;
		l.OnPressEndDelegateList += equipOrUnequip;
		hide();
	}

	SoulBoneInfoObject current
	{
		get { return editDialog.selectedSoulBoneInList ?? editDialog.selectedSoulBoneInSet; }
	}

	public override void show()
	{
		SoulBoneInfoObject bone = current;
		if (bone == null || bone.soulBoneID < 0)
		{
			hide();
			return;
		}
		title.setText(SoulBoneInfoObject.getSoulBoneTitleName(bone.name) + " " + SoulBoneInfoObject.getPostionName((SoulBonePosition)bone.slotID)
			+ " " + bone.star + "★ +" + bone.level);
		string text = string.Empty;
		foreach (SoulBoneEffectInfoObject e in bone.effects)
		{
			string value = e.value < 1f ? Mathf.RoundToInt(e.value * 100f) + "%" : e.value.ToString("0");
			text += dbManager.localeString("soulBones", "effect", ((int)e.type).ToString()) + " +" + value + "\n";
		}
		desc.setText(text);
		equipLabel.setText(dbManager.localeString("dialogs", "soulBone", bone.isEquipped ? "unequip" : "equip"));
		base.show();
	}

	void enhance(GameObject go)
	{
		SoulBoneInfoObject bone = current;
		if (bone != null && bone.level < SoulBoneInfoObject.maxLevel)
			editDialog.enhance(bone);
	}

	void equipOrUnequip(GameObject go)
	{
		SoulBoneInfoObject bone = current;
		if (bone != null)
			editDialog.equipSoulBone(bone);
	}
}
