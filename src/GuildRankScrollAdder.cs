/*
 * Fills a scroll field with one GuildRankDisplay per guild in the database manager's leaderboard
 * list. updateInfo copies that list and creates rows only for guilds beyond the existing row
 * count. It reuses the existing rows and hides any surplus. It then lays the shown rows out from
 * top to bottom and sizes the content to fit. Rows are created here but never destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildRankScrollAdder : UIScrollFieldAdder
{
	DatabaseManager dbManager;

	public Transform guildRankDisplayPrefab;
	
	private List<GuildSummaryInfoObject> data = new List<GuildSummaryInfoObject>();
	private List<Transform> items = new List<Transform>();

	private int searchCnt = 0;

	public override void initializingAdder()
	{
		dbManager = DatabaseManager.getRuntime();
		base.initializingAdder();
	}
	
	public override void updateInfo()
	{
		getList();

		if (items.Count < data.Count) {
			for (int i = items.Count ; i < data.Count ; i++) {
				createNewElement(i);
			}
		}
		
		for (int i = 0 ; i < items.Count ; i++) {
			if (i < data.Count) {
				GuildRankDisplay display = items[i].GetComponent<GuildRankDisplay>();
				display.setGuildRecommandDisplay(data[i] ,i);
				updateElementPosition(i);
				showAnItem(items[i]);
			}
			else {
				hideAnItem(items[i]);
			}
		}

		content.width = scrollField.width;
		if (data != null && data.Count > 0) {
			// Content reaches the bottom of the last shown row plus 0.5, but is never shorter than
			// the visible field. For example, a last row at y -6.2 gives a height of 6.7.
			content.height = Mathf.Abs(items[data.Count - 1].localPosition.y) + 0.5f;
			if (content.height < scrollField.height) {
				content.height = scrollField.height;
			}
		}
		else {
			content.height = scrollField.height;
		}
	}

	void getList() {
		data.Clear();
		data.AddRange(dbManager.leaderBoardGuildList);
	}
	
	void updateElementPosition(int i)
	{
		Transform itemTransform = items[i];
		Vector3 pos = new Vector3(4.1f, 0f, -0.1f);
		float itemHeight = itemTransform.GetComponent<UIComponent>().height;
		// The first row sits half its height below the top padding and margin. Later rows step
		// down from the previous row by a full item height plus both vertical margins, so rows
		// must be positioned in index order.
		if (i == 0) {
			pos.y -= (padding.y + margin.y + itemHeight * 0.5f);
			if (searchCnt > 0) {
				pos.y -= 0.25f;
			}
		}
		else if (i - searchCnt == 0) {
			pos.y -= (itemHeight * 0.5f + margin.w + margin.y);
		}
		else {
			pos.y = items[i-1].localPosition.y;
			pos.y -= (itemHeight + margin.w + margin.y);
		}
		itemTransform.localPosition = pos;
	}
	
	protected override void createNewElement(int i)
	{
		Transform item = Instantiate<Transform>(guildRankDisplayPrefab);
		item.GetComponent<GuildRankDisplay>().initialize(this);
		items.Add(item);
		content.addChild(item.GetComponent<UIIcon>());
		// A new row is parked at z 50 until updateElementPosition places it.
		item.localPosition = new Vector3(0, 0, 50);
	}
}
