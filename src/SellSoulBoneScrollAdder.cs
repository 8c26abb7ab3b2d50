/*
 * Fills a scroll field with soul bone tiles taken from the tribe's backpack, filtered by the
 * dialog's filter and sorted by star. Tiles are created once and reused on later updates, and
 * tiles beyond the current list are hidden. initializingAdder must run before updateInfo, because
 * getList and the tile setup read dbManager and dragCtrl. Tiles are laid out in a grid of
 * itemInRow columns.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class SellSoulBoneScrollAdder : UIScrollFieldAdder
{
	private List<SoulBoneInfoObject> soulBoneList = new List<SoulBoneInfoObject>();
	private DatabaseManager  dbManager;
	public List<Transform> items = new List<Transform>();
	public int itemInRow = 3;
	public Transform soulBoneDisplayPrefab;
	private SellSoulBoneDialog dragCtrl;

	/// <summary>
	/// Stores the runtime database and dialog before the base setup, so both are ready before any
	/// list refresh.
	/// </summary>
	public void initializingAdder(SellSoulBoneDialog dragCtrl){
		dbManager = DatabaseManager.getRuntime();
		
		this.dragCtrl = dragCtrl;
		
		base.initializingAdder();
		
	}

	public override void updateInfo (){
		
		getList();
		// The tile list only grows; for example, with 5 tiles and 8 bones, createNewElement runs
		// for 5, 6 and 7.
		if(items.Count < soulBoneList.Count)
		{
			for(int i = items.Count; i < soulBoneList.Count; i++)
			{
				createNewElement(i);
			}
		}
			
		for(int i = 0; i < items.Count; i++)
		{
			if(i >= soulBoneList.Count)
			{
				hideAnItem(items[i]);
			}
			else
			{
				// A tile is marked selected when List.Find, using ==, locates this bone in the
				// dialog's selectedSoulBoneInList.
				items[i].GetComponent<SoulBoneDisplay>().setItem (soulBoneList[i], dragCtrl.selectedSoulBoneInList.Find(x=>x==soulBoneList[i])!=null? true : false);
				showAnItem (items[i]);
			}
		}
		content.width = scrollField.width;
		// Up to 15 bones, the content just matches the field. Above that, height is the padding
		// plus rows times (tile height plus vertical margins), with rows = ceil(count /
		// itemInRow); for example, 16 bones at 3 per row give 6 rows. The result is never smaller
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
			{
				content.height = scrollField.height;
			}
		}

		
	}
	void getList(){
		soulBoneList.Clear ();
		SoulBoneFilter filter = dragCtrl.soulBoneFilter;
		foreach (SoulBoneInfoObject soulBone in dbManager.tribeInfo.soulBoneBackPack) {
			// A null filter keeps every bone.
			if (filter == null) {
				soulBoneList.Add (soulBone);
			} else if (filter.test (soulBone)) {
				soulBoneList.Add (soulBone);
			}
		}
		// Sorts ascending by star; List.Sort does not keep the original order for equal stars.
		soulBoneList.Sort (delegate(SoulBoneInfoObject x, SoulBoneInfoObject y) {
			return x.star.CompareTo(y.star);                                  
		});
	}

	protected override void createNewElement(int i){
		
		Transform item = GameObject.Instantiate<Transform>(soulBoneDisplayPrefab);
		item.GetComponent<SoulBoneDisplay>().initialize(true, true);
		item.GetComponent<SoulBoneDisplay>().selectEvent += new SoulBoneDisplay.selectDelegate(dragCtrl.selectSoulBone);
		
		// Integer division sets the threshold; with 3 per row, 3/2 = 1, so columns 1 and 2 mirror
		// the info child's x position.
		bool moveleft = i % itemInRow >= itemInRow / 2;
		
		if(moveleft)
		{
			Transform info = item.Find("SoulBoneInfoDisplayDVD");
			
			if(info != null)
			{
				info.localPosition =  new Vector3(-info.localPosition.x, info.localPosition.y, info.localPosition.z);
			}
		}
		
		items.Add(item);
	
		
		content.addChild(item.GetComponent<UIIcon>());
		
		Vector3 newPosition = new Vector3(0, 0, 0);
		
		float width = item.GetComponent<UIComponent>().width;
		float height = item.GetComponent<UIComponent>().height;
		
		int xInRow = i % itemInRow;
		int yInRow = i / itemInRow;
		
		
		
		// Column 0 starts at padding.x + margin.x + half the width; each later column is the
		// previous tile's x plus width, margin.z and margin.x. Rows step down the same way, so
		// tiles must be created in ascending index order, as updateInfo does.
		if(xInRow == 0)
		{
			newPosition.x = padding.x + margin.x + width / 2.0f;
		}
		else
		{
			newPosition.x = items[i - 1].localPosition.x;
			newPosition.x += width + margin.z + margin.x;
		}
		if(yInRow == 0)
		{
			newPosition.y = -(padding.y + margin.y + height / 2.0f);
		}
		else
		{
			newPosition.y = items[i - itemInRow].localPosition.y;
			newPosition.y -= (height + margin.w + margin.y);
		}
		item.localPosition = newPosition;
	}
}
