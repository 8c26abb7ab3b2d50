/*
 * Shows one backpack item in a row of the rune list: its name, description, amount and icon.
 * initialize caches the child components by name and hides the row. setItem stores the item and
 * redraws the row, and show redraws it again so the row reflects the item's current amount before
 * it appears. While no item is set, nothing is drawn.
 */
using UnityEngine;

public class BackpackRuneDisplay : UIIcon
{

	private DatabaseManager dbManager;

	// Components
	private TextMeshEx nameLabel;
	private TextMeshEx descLabel;
	private TextMesh amountLabel;
	private UIIcon itemIcon;

	// Data
	private ItemInfoObject data;

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();

		nameLabel = transform.Find("Name").GetComponent<TextMeshEx>();
		descLabel = transform.Find("Desc").GetComponent<TextMeshEx>();
		amountLabel = transform.Find("Amount").GetComponent<TextMesh>();
		itemIcon = transform.Find("ItemIcon").GetComponent<UIIcon>();

		hide();
	}

	public void setItem(ItemInfoObject item)
	{
		this.data = item;
		updateInfo();
	}

	public ItemInfoObject getItem()
	{
		return data;
	}

	private void updateInfo()
	{
		if(data == null) return;

		// The static settings are looked up by the item's type, and the settings type then picks
		// the locale key used below.
		ItemStaticInfoObject info = dbManager.itemSettings[data.type];
		string key;
		// Item types above 500 use their own enum name. Settings types below 10 are shifted by 10
		// before naming, so settings type 3 reads the text of ItemType 13.
		if(data.type > 500)
			key = ((DatabaseManager.ItemType)data.type).ToString();
		else if(info.type < 10)
			key = ((DatabaseManager.ItemType)(info.type + 10)).ToString();
		else
			key = ((DatabaseManager.ItemType)info.type).ToString();

		string itemName = dbManager.localeString("items", key, "name");
		// Only settings types 100 to 139 get "LV" and the level appended to the name.
		if(info.type >= 100 && info.type < 140)
			itemName = itemName + "LV" + info.level.ToString();
		nameLabel.setText(itemName);

		// Below settings type 140 the description is a format string filled with parameter; from
		// 140 on, the level goes to localeStringWithValue.
		if(info.type < 140)
			descLabel.setText(string.Format(dbManager.localeString("items", key, "desc"), info.parameter));
		else
			descLabel.setText(dbManager.localeStringWithValue(info.level, "items", key, "desc"));

		amountLabel.text = data.amount.ToString();
		itemIcon.GetComponent<SpriteRenderer>().sprite = dbManager.getItemIcon(data.type);
	}

	public override void show()
	{
		updateInfo();
		base.show();
	}
}
