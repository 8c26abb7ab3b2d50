using UnityEngine;

/// <summary>
/// One ingredient or product of a recipe: its icon, greyed when the backpack lacks it, or a
/// question mark while the recipe is unknown. Children: Icon (SpriteRenderer) and Unknown
/// (SpriteRenderer, the question mark).
/// </summary>
public class IngredientDisplay : UIComponent
{
	static readonly Color missingColor = new Color(0.35f, 0.35f, 0.35f, 1f);

	private DatabaseManager dbManager;
	private SpriteRenderer icon;
	private SpriteRenderer unknown;
	private ItemInfoObject item;

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		Transform t = transform.Find("Icon");
		icon = t != null ? t.GetComponent<SpriteRenderer>() : GetComponent<SpriteRenderer>();
		t = transform.Find("Unknown");
		unknown = t != null ? t.GetComponent<SpriteRenderer>() : null;
	}

	/// <summary>
	/// known false shows the question mark instead of the item; exist false greys the icon. A
	/// null item with known false is an unknown recipe slot.
	/// </summary>
	public void setIngredientInfo(ItemInfoObject item, bool known, bool exist)
	{
		this.item = item;
		show();
		if (unknown != null)
			unknown.enabled = !known;
		if (icon == null)
			return;
		if (!known || item == null)
		{
			icon.sprite = null;
			return;
		}
		icon.sprite = dbManager.getItemIcon(item.type);
		icon.color = exist ? Color.white : missingColor;
	}

	public ItemInfoObject getItem()
	{
		return item;
	}
}
