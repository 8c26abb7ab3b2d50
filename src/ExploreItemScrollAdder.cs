using UnityEngine;
using System.Collections.Generic;

public class ExploreItemScrollAdder : UIScrollFieldAdder {
	public ItemDisplay itemDisplay;
	private List<ItemDisplay> items = new List<ItemDisplay> ();
	private List<ItemInfoObject> rewardDisplys = new List<ItemInfoObject>();
	public int itemInRow = 4;
	private float itemSize = 1;
	private static readonly Vector4 x4Margin = new Vector4(0.068f, 0.3f, 0.000f, 0.000f);
	private static readonly Vector4 x7Margin = new Vector4(0.1f, 0.04f, 0.000f, 0.000f);
	/// <summary>
	/// More than one row of rewards switches to 0.8-scale cells with tighter margins. Cells get
	/// their position on each update, using itemSize and margin as they are at that moment.
	/// </summary>
	public void setItem(List<ItemInfoObject> rewardDisplays) {
		rewardDisplys = rewardDisplays;
		if (rewardDisplys.Count > itemInRow) {
			itemSize = 0.8f;
			margin = x7Margin;
		}
		else
		{	
			margin = x4Margin;
			itemSize = 1.0f;
		}

		updateInfo ();
	}

	public override void updateInfo() {
		if (items.Count < rewardDisplys.Count) {
			for (int i = items.Count; i < rewardDisplys.Count; i++) {
				createNewElement (i);
			}
		}
		
		for (int i = 0; i < items.Count; i++) {
			if (i < rewardDisplys.Count) {
				items [i].setItem (rewardDisplys [i]);
				items [i].transform.localScale = Vector3.one * itemSize;
				// The bubble gets the inverse scale so it keeps its on-screen size: a 0.8 cell
				// gets a 1.25 bubble.
				items [i].setInfoBubbleSize (Vector3.one / itemSize);
				placeItem (i);
				showAnItem (items [i].transform);
			} else {
				hideAnItem(items[i].transform);
			}
		}

		content.width = scrollField.width;
		// One row or fewer gives a square content area. Otherwise the row count is rounded up: 9
		// rewards at 4 per row make 3 rows.
		if (rewardDisplys.Count <= itemInRow) {
			content.height = scrollField.width;
		} else {
			content.height = padding.y + padding.w;	
			content.height += items [0].height * Mathf.Ceil ((float)rewardDisplys.Count / itemInRow);
			content.height += (margin.y + margin.w) * Mathf.Ceil ((float)rewardDisplys.Count / itemInRow);
		}
	}

	protected override void createNewElement(int i) {
		ItemDisplay item = Object.Instantiate (itemDisplay);
		item.initialize (true, false);
		items.Add (item);
		content.addChild (item);
		placeItem (i);
	}

	private void placeItem(int i) {
		ItemDisplay item = items [i];
		Vector3 pos = new Vector3 (0, 0, -0.1f);
		float width = item.width*itemSize;
		float height = item.height*itemSize;
		// Cell 5 at 4 per row goes in column 1, row 1. Each cell is placed from its left neighbour
		// or the cell above it, so cells must be placed in index order.
		int x = i % itemInRow;
		int y = i / itemInRow;
		
		if(x == 0)
		{
			pos.x = padding.x + margin.x + width / 2.0f;
		}
		else
		{
			pos.x = items[i-1].transform.localPosition.x;
			pos.x += width + margin.z + margin.x;
		}
		
		if(y == 0)
		{
			pos.y = -1 * (padding.y + margin.y + height / 2.0f);
		}
		else
		{
			pos.y = items[i-itemInRow].transform.localPosition.y;
			pos.y -= height + margin.w + margin.y;
		}

		item.transform.localPosition = pos;
	}
}
