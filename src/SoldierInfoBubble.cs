using UnityEngine;

/// <summary>
/// A bubble describing a soldier's profession (name, description, HP and DPS), shown next to
/// the soldier pressed in the warrior lists, or a soldier item in the formula lists.
/// </summary>
public class SoldierInfoBubble : UIComponent
{
	public UILabel nameLabel;
	public UILabel descLabel;
	public UILabel hpLabel;
	public UILabel dpsLabel;
	/// <summary>
	/// Where the bubble sits relative to the pressed point.
	/// </summary>
	public Vector3 offset = new Vector3(0, 1f, -1f);

	private DatabaseManager dbManager;

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		hide();
	}

	public void setData(People people)
	{
		if (nameLabel != null) {
			nameLabel.textEx = dbManager.localeString("profession", people.profession.ToString(), "name");
		}
		if (descLabel != null) {
			descLabel.textEx = dbManager.localeString("profession", people.profession.ToString(), "desc");
		}
		if (hpLabel != null) {
			hpLabel.textEx = "HP:" + people.hp.ToString();
		}
		if (dpsLabel != null) {
			dpsLabel.textEx = "DPS:" + people.dps.ToString();
		}
	}

	/// <summary>
	/// Describes a soldier item (e.g. a soldier formula) by its item type.
	/// </summary>
	public void setItemData(int itemType)
	{
		if (dbManager == null) {
			dbManager = DatabaseManager.getRuntime();
		}
		if (nameLabel != null) {
			nameLabel.textEx = dbManager.getItemName(itemType);
		}
		if (descLabel != null) {
			descLabel.textEx = dbManager.localeString("items", ((DatabaseManager.ItemType)itemType).ToString(), "desc");
		}
		if (hpLabel != null) {
			hpLabel.textEx = string.Empty;
		}
		if (dpsLabel != null) {
			dpsLabel.textEx = string.Empty;
		}
	}

	public void setPosition(Vector3 position)
	{
		transform.position = position + offset;
	}
}
