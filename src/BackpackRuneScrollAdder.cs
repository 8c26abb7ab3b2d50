/*
 * Fills a vertical scroll list with BackpackRuneDisplay rows for the runes in the tribe backpack.
 * updateScrollFieldElements rebuilds the filtered list sorted by type. It creates rows only when
 * more are needed, reuses the existing ones, hides any surplus and then sizes the content.
 * initializingAdder must run first, because filtering reads the RuneEditDialog's runeFilter and
 * each new row gets a drag handle wired to that dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackpackRuneScrollAdder : UIScrollFieldAdder
{
	DatabaseManager dbManager;
	public Transform runeDisplayPrefab;
	RuneEditDialog dragCtrl;

	public void initializingAdder(RuneEditDialog dragCtrl)
	{
		dbManager = DatabaseManager.getRuntime();
		this.dragCtrl = dragCtrl;
		base.initializingAdder();
	}
	
	List<ItemInfoObject> runeList = new List<ItemInfoObject>();
	/// <summary>
	/// Rows are never destroyed, so after an update this list is at least as long as runeList.
	/// </summary>
	List<Transform> items = new List<Transform>();
	
	public override void updateScrollFieldElements()
	{
		// item list
		getRuneList();
		if(items.Count < runeList.Count)
		{
			for(int i = items.Count; i < runeList.Count; i++)
			{
				createNewElement(i);
			}
		}
		
		for(int i=0; i<items.Count; i++)
		{
			if(i<runeList.Count)
			{
				items[i].GetComponent<BackpackRuneDisplay>().setItem(runeList[i]);
				showAnItem(items[i]);
			}
			else
			{
				hideAnItem(items[i]);
			}
		}
		
		// content size
		content.width = scrollField.width;
		// Up to three rows fit in the field, so the content keeps the field height. For example, 5
		// rows of height 1, with margins y and w of 0.1 each and 0.2 of total padding, give 0.2 +
		// 5 + 1.0 = 6.2.
		if(runeList.Count <= 3)
		{
			content.height = scrollField.height;
		}
		else
		{
			content.height = padding.y + padding.w;
			content.height += items[0].GetComponent<UIComponent>().height * (float)runeList.Count;
			content.height += (margin.y + margin.w) * (float)runeList.Count;
		}
	}
	
	void getRuneList()
	{
		runeList.Clear();
		
		RuneFilter f = dragCtrl.runeFilter;
		foreach(ItemInfoObject item in dbManager.tribeInfo.backpack)
		{
			// Without a filter, only types 100 to 500 are listed. With a filter, the filter
			// decides. Items with an amount of zero or less are dropped either way.
			if(f == null && item.type>=100 && item.type<501 && item.amount>0)
				runeList.Add(item);
			else if(f != null && f.test(item) && item.amount>0)
				runeList.Add(item);
		}
		// Rows are listed in ascending item type, which keeps their order stable between updates.
		runeList.Sort(delegate(ItemInfoObject x, ItemInfoObject y) 
		              {
			return x.type.CompareTo(y.type);
		});
	}

	protected override void createNewElement(int i)
	{
		Transform newItem = Instantiate(runeDisplayPrefab);
		newItem.GetComponent<BackpackRuneDisplay>().initialize();
		items.Add(newItem);

		content.addChild(newItem.GetComponent<UIIcon>());
		
		if(dragCtrl != null)
		{
			// The drag handle is loaded from resources and sits slightly in front of its row (z
			// -0.1).
			Transform drager = Instantiate(Resources.Load<Transform>("UI/HouseDialog/RuneDrager"));
			newItem.GetComponent<UIIcon>().addChild(drager.GetComponent<UIIcon>());
			drager.parent = newItem;
			drager.localPosition = new Vector3(0, 0, -0.1f);
			drager.GetComponent<RuneDrager>().initialize(dragCtrl);
		}
		
		
		
		// The x position is fixed. Each row is placed below the previous row's y, so rows must be
		// created in index order; the first row is centred below the top padding and margin.
		Vector3 newPos = new Vector3(1.64f, 0, -0.1f);
		float itemHeight = newItem.GetComponent<UIComponent>().height;
		if(i == 0)
		{
			newPos.y = -(padding.y + margin.y + itemHeight/2);
		}
		else
		{
			newPos.y = items[i-1].localPosition.y;
			newPos.y -= itemHeight + margin.w + margin.y;
		}
		newItem.localPosition = newPos;
	}
}
