/*
 * Lays out the soul gem page's cash items as a grid inside the scroll field's content. updateInfo
 * grows the pool through createNewElement to the list's length, fills and shows the leading items
 * and hides the rest, then sizes the content to the rows. initializingAdder must run first, since
 * it sets the dbManager, storeDialog and page that both methods pass on.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The soul gem page's grid of cash items (shop.cashToSoulGemItemList), itemInRow to a row. Items
/// are pooled: created as needed, surplus ones hidden.
/// </summary>
public class SoulStoneShopScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;
	private StoreDialog storeDialog;
	private StoreSoulGemPage page;

	public Transform soulStoneShopDisplayPrefab;
	public int itemInRow = 3;
	private List<Transform> items = new List<Transform>();

	public void initializingAdder(StoreDialog storeDialog, StoreSoulGemPage page)
	{
		dbManager = DatabaseManager.getRuntime();
		this.storeDialog = storeDialog;
		this.page = page;
		base.initializingAdder();
	}

	public override void updateScrollFieldElements()
	{
	}

	public override void updateInfo()
	{
		List<CashItemInfoObject> list = dbManager.shop.cashToSoulGemItemList;
		for (int i = items.Count; i < list.Count; i++) {
			createNewElement(i);
		}
		for (int i = 0; i < items.Count; i++) {
			if (i < list.Count) {
				items[i].GetComponent<SoulStoneShopDisplay>().setItem(list[i]);
				items[i].GetComponent<UIComponent>().show();
				showAnItem(items[i]);
			} else {
				hideAnItem(items[i]);
			}
		}

		// The content goes back to its origin on each update.
		content.transform.localPosition = Vector3.zero;
		content.width = scrollField.width;
		// Rows round up: 7 items at 3 a row give 3 rows.
		int rows = Mathf.CeilToInt((float)list.Count / itemInRow);
		if (rows <= 2) {
			content.height = scrollField.height;
		} else {
			// Past two rows the height is the vertical padding plus, per row, the first item's
			// height and its vertical margins, but never less than the field's height.
			content.height = padding.y + padding.w;
			content.height += items[0].GetComponent<UIComponent>().height * rows;
			content.height += (margin.y + margin.w) * rows;
			if (content.height < scrollField.height) {
				content.height = scrollField.height;
			}
		}
	}

	public void hideAllItem()
	{
		foreach (Transform item in items) {
			item.GetComponent<UIComponent>().hide();
			hideAnItem(item);
		}
	}

	protected override void createNewElement(int i)
	{
		Transform item = Object.Instantiate(soulStoneShopDisplayPrefab);
		item.GetComponent<SoulStoneShopDisplay>().initialize(storeDialog, page);
		items.Add(item);
		content.addChild(item.GetComponent<UIIcon>());

		Vector3 pos = new Vector3(0f, 0f, -0.1f);
		float w = item.GetComponent<UIComponent>().width;
		float h = item.GetComponent<UIComponent>().height;
		// Items fill rows left to right, so with 3 a row index 4 sits at column 1 of row 1; a
		// pooled item keeps this place for good.
		int column = i % itemInRow;
		int row = i / itemInRow;
		pos.x = padding.x + margin.x + w / 2f + column * (w + margin.x + margin.z);
		// Rows run down from the top edge, hence the negative y.
		pos.y = -(padding.y + margin.y + h / 2f) - row * (h + margin.y + margin.w);
		item.localPosition = pos;
	}
}
