using UnityEngine;

/// <summary>
/// One soul-bone cell: the bone's icon by kind and slot, its stars and level, a highlight while it
/// is selected and an optional info text. Tapping a selectable cell toggles the highlight and
/// reports the bone through selectEvent with whether it was selected before the tap. Children:
/// Icon (SpriteRenderer), Level (TextMeshEx), Star (TextMeshEx), Selected (Renderer), Info
/// (TextMeshEx) and Equipped (Renderer).
/// </summary>
public class SoulBoneDisplay : UIComponent
{
	public delegate void selectDelegate(SoulBoneInfoObject data, bool isSelected);
	public selectDelegate selectEvent;

	public SoulBoneInfoObject data { get; private set; }

	private bool selectable;
	private bool showInfo;
	private bool isSelected;
	private SpriteRenderer icon;
	private TextMeshEx levelLabel;
	private TextMeshEx starLabel;
	private TextMeshEx infoLabel;
	private Renderer selectedMark;
	private Renderer equippedMark;

	public void initialize(bool selectable, bool showInfo)
	{
		this.selectable = selectable;
		this.showInfo = showInfo;
		icon = find<SpriteRenderer>("Icon");
		levelLabel = find<TextMeshEx>("Level");
		starLabel = find<TextMeshEx>("Star");
		infoLabel = find<TextMeshEx>("Info");
		selectedMark = find<Renderer>("Selected");
		equippedMark = find<Renderer>("Equipped");

		UIEventListener listener = GetComponent<UIEventListener>();
		if (listener != null && selectable)
		{
			listener.OnTapDelegateList += tapped;
			listener.OnPressEndDelegateList += tapped;
		}
		setSelected(false);
	}

	T find<T>(string name) where T : Component
	{
		Transform t = transform.Find(name);
		return t != null ? t.GetComponent<T>() : null;
	}

	public void setItem(SoulBoneInfoObject data)
	{
		setItem(data, false);
	}

	public void setItem(SoulBoneInfoObject data, bool selected)
	{
		this.data = data;
		bool empty = data == null || data.soulBoneID < 0;
		if (icon != null)
			icon.sprite = empty ? null : Resources.Load<Sprite>("UI/SoulBone/Textures/SoulBone_" + ((int)data.name).ToString("00") + "_" + data.slotID.ToString("0"));
		if (levelLabel != null)
			levelLabel.setText(empty ? string.Empty : "+" + data.level);
		if (starLabel != null)
			starLabel.setText(empty ? string.Empty : data.star + "★");
		if (infoLabel != null)
			infoLabel.setText(!empty && showInfo ? SoulBoneInfoObject.getSoulBoneTitleName(data.name) + " " + SoulBoneInfoObject.getPostionName((SoulBonePosition)data.slotID) : string.Empty);
		if (equippedMark != null)
			equippedMark.enabled = !empty && data.isEquipped;
		setSelected(!empty && selected);
	}

	void setSelected(bool selected)
	{
		isSelected = selected;
		if (selectedMark != null)
			selectedMark.enabled = selected;
	}

	void tapped(GameObject go)
	{
		if (!selectable || data == null || data.soulBoneID < 0)
			return;
		bool wasSelected = isSelected;
		setSelected(!wasSelected);
		if (selectEvent != null)
			selectEvent(data, wasSelected);
	}

	/// <summary>Selects the cell as if tapped, reporting it to selectEvent.</summary>
	public void selectSoulBone()
	{
		if (data == null || data.soulBoneID < 0)
			return;
		setSelected(true);
		if (selectEvent != null)
			selectEvent(data, false);
	}

	/// <summary>Highlights the cell without reporting it.</summary>
	public void selectCurrentSoulBone(GameObject go)
	{
		setSelected(true);
	}

	/// <summary>Clears the highlight without reporting it.</summary>
	public void diselectCurrentSoulBone()
	{
		setSelected(false);
	}
}
