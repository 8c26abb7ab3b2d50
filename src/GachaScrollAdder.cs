/*
 * Lists the prize draws that are running right now as a vertical stack of GachaDisplay items
 * inside a scroll field. initializingAdder must run first, because it stores the database and the
 * page that every new item is initialized with. updateInfo filters the draws again, grows the item
 * pool to fit, fills or hides each item and then resizes the content.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GachaScrollAdder : UIScrollFieldAdder {	

	private DatabaseManager dbManager;
	private GachaPage gachaPage;
	public Transform gachaDisplayPrefab;

	/// <summary>
	/// Rebuilt on every updateInfo and holds only the draws that are running now.
	/// </summary>
	private List<DrawData> gachaList = new List<DrawData>();

	/// <summary>
	/// Pool of created items that only grows; items beyond the current draw count are hidden, not
	/// destroyed.
	/// </summary>
	private List<Transform> items = new List<Transform>();	


	public void initializingAdder(GachaPage gachaPage){
		dbManager = DatabaseManager.getRuntime ();
		this.gachaPage = gachaPage;
		base.initializingAdder ();
	}

	public override void updateScrollFieldElements(){
	}

	public override void updateInfo(){
		getGachaList ();

		if (items.Count < gachaList.Count) {
			for (int i = items.Count; i < gachaList.Count; i++) {
				createNewElement(i);
			}
		}

		for (int j = 0; j < items.Count; j++) {
			if(j < gachaList.Count){
				items[j].GetComponent<GachaDisplay>().setData(gachaList[j]);
				showAnItem(items[j]);
			}else{
				hideAnItem(items[j]);
			}
		}

		content.width = scrollField.width;

		//content height is Ensure to at least be the same as the scrollField.
		if(gachaList.Count <= 2){
			content.height = scrollField.height;
		}else{
			// With three or more draws, each draw adds 2.0 plus its top and bottom margin; for 5
			// draws, padding totalling 0.2 and margins of 0.1 each, the height is 0.2 + 10 + 1 =
			// 11.2.
			content.height = padding.y + padding.w;
			content.height += 2.0f * gachaList.Count;
			content.height += (margin.y + margin.w)*(float)gachaList.Count;
		}

	}

	private void getGachaList(){
		gachaList.Clear ();	
		foreach (var data in dbManager.drawSettings) {
			DrawData d = data.Value; 
			// Both bounds are exclusive, so a draw is left out at exactly its start or end time.
			if (d.startTime < DatabaseManager.now && DatabaseManager.now < d.endTime) {
				gachaList.Add(d);
			}	
		}
	}




	protected override void createNewElement(int i){
		Transform listItemTran = Instantiate(gachaDisplayPrefab);
		listItemTran.GetComponent<GachaDisplay>().initialize(gachaPage);

		items.Add(listItemTran);

		
		content.addChild(listItemTran.GetComponent<UIComponent>());
		Vector3 itemPos = new Vector3(3.34f,  -0.76f, -0.1f);
		float defaultItemHeight = 2.0f;

		//First item is always at top.
		if (i == 0) {
			itemPos.y = -0.76f - (padding.y + margin.y);
		} else {
			// Each item is placed one stride below the previous one, so items must be created in
			// index order, as updateInfo does.
			itemPos.y = items[i - 1].localPosition.y; 
			itemPos.y -= (defaultItemHeight + margin.w + margin.y);
		} 
		
		//apply position
		listItemTran.localPosition = itemPos;	
	}
}
