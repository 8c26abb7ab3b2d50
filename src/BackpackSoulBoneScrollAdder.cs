/*
 * Fills a grid of itemInRow columns with SoulBoneDisplay cells for the soul bones in the tribe's
 * soul bone backpack, using the same grow-and-reuse pattern as the rune list. The selected cell is
 * found by comparing soulBoneID with the dialog's selectedSoulBoneInList, and each new cell's
 * selectEvent calls the dialog's selectSoulBone. initializingAdder must run before updateInfo,
 * because the filter, the selection and the event wiring all read the SoulBoneEditDialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackpackSoulBoneScrollAdder : UIScrollFieldAdder
{
	DatabaseManager dbManager;
	public Transform soulBoneDisplayPrefab;
	SoulBoneEditDialog dragCtrl;

	public int itemInRow = 3;
	public List<SoulBoneInfoObject> soulBoneList = new List<SoulBoneInfoObject>();
	public List<Transform> items = new List<Transform>();

	public void initializingAdder(SoulBoneEditDialog dragCtrl)
	{
		dbManager = DatabaseManager.getRuntime();
		this.dragCtrl = dragCtrl;
		base.initializingAdder();
	}
	
	public override void updateInfo()
	{
		// item list
		getList();
		if(items.Count < soulBoneList.Count)
		{
			for(int i = items.Count; i < soulBoneList.Count; i++)
			{
				createNewElement(i);
			}
		}
		
		for(int i=0; i<items.Count; i++)
		{
			if(i<soulBoneList.Count)
			{
				// Selection is matched by ID rather than by reference. When nothing is selected,
				// no cell is highlighted.
				bool isSelected = dragCtrl.selectedSoulBoneInList != null ? dragCtrl.selectedSoulBoneInList.soulBoneID == soulBoneList[i].soulBoneID : false;
				items[i].GetComponent<SoulBoneDisplay>().setItem(soulBoneList[i], isSelected);
				showAnItem(items[i]);
			}
			else
			{
				hideAnItem(items[i]);
			}
		}
		
		// content size
		content.width = scrollField.width;
		// Up to 15 entries keep the field height. Beyond that, the row count is rounded up; for
		// example, 16 entries at 3 per row give ceil(5.33) = 6 rows. The result is never smaller
		// than the field.
		if(soulBoneList.Count <= 15)
		{
			content.height = scrollField.height;
		}
		else
		{
			content.height = padding.y + padding.w;
			content.height += items[0].GetComponent<UIComponent>().height * Mathf.Ceil((float)soulBoneList.Count / (float)itemInRow);
			content.height += (margin.y + margin.w) * Mathf.Ceil((float)soulBoneList.Count / (float)itemInRow);
			if(content.height < scrollField.height)
				content.height = scrollField.height;
		}
	}
	
	void getList()
	{
		soulBoneList.Clear();

		SoulBoneFilter f = dragCtrl.soulBoneFilter;
		foreach(SoulBoneInfoObject so in dbManager.tribeInfo.soulBoneBackPack)
		{
			if(f == null)
				soulBoneList.Add(so);
			else if(f.test(so))
				soulBoneList.Add(so);
		}
		// Cells are ordered by ascending star.
		soulBoneList.Sort(delegate(SoulBoneInfoObject x, SoulBoneInfoObject y) 
		                  {
			return x.star.CompareTo(y.star);
		});
	}

	protected override void createNewElement(int i)
	{
		Transform newItem = Instantiate(soulBoneDisplayPrefab);
		newItem.GetComponent<SoulBoneDisplay>().initialize(true, false);
		newItem.GetComponent<SoulBoneDisplay>().selectEvent += dragCtrl.selectSoulBone;

		items.Add(newItem);
		
		content.addChild(newItem.GetComponent<UIIcon>());
		
		Vector3 newPos = new Vector3(0f, 0f, 0f);
		float itemWidth = newItem.GetComponent<UIComponent>().width;
		float itemHeight = newItem.GetComponent<UIComponent>().height;
		// Here r is the column and c is the row. With 3 per row, i = 4 gives column 1 and row 1,
		// so x follows items[3] and y follows items[1].
		int r = i % itemInRow;
		int c = i / itemInRow;
		if(r == 0)
		{
			newPos.x = padding.x + margin.x + itemWidth/2;
		}
		else
		{
			newPos.x = items[i - 1].localPosition.x;
			newPos.x += itemWidth + margin.z + margin.x;
		}
		if(c == 0)
		{
			newPos.y = -(padding.y + margin.y + itemHeight/2);
		}
		else
		{
			newPos.y = items[i - itemInRow].localPosition.y;
			newPos.y -= itemHeight + margin.w + margin.y;
		}
		newItem.localPosition = newPos;
	}
}
