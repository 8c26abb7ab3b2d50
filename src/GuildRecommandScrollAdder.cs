using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The guilds a player without a guild is shown: the last search's finds first, then the
/// recommended guilds, a GuildRecommandDisplay row each. Rows are created on demand and reused;
/// rows beyond the list are parked out of sight.
/// </summary>
public class GuildRecommandScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;
	private MenuDialogs menuDialogs;

	public Transform guildRecommandDisplayPrefab;
	private List<Transform> items = new List<Transform>();
	private List<GuildSummaryInfoObject> data = new List<GuildSummaryInfoObject>();

	public void initializingAdder(MenuDialogs menuDialogs)
	{
		dbManager = DatabaseManager.getRuntime();
		this.menuDialogs = menuDialogs;
		base.initializingAdder();
	}

	public override void updateInfo()
	{
		data.Clear();
		data.AddRange(dbManager.searchGuildList);
		data.AddRange(dbManager.recommendGuildList);
		content.transform.localPosition = Vector3.zero;

		for (int i = items.Count; i < data.Count; i++)
		{
			createNewElement(i);
		}
		for (int i = 0; i < items.Count; i++)
		{
			if (i < data.Count)
			{
				items[i].GetComponent<GuildRecommandDisplay>().setGuild(data[i]);
				showAnItem(items[i]);
			}
			else
			{
				hideAnItem(items[i]);
			}
		}

		fitContentToColumn(items, data.Count);
	}

	protected override void createNewElement(int i)
	{
		Transform item = Instantiate<Transform>(guildRecommandDisplayPrefab);
		item.GetComponent<GuildRecommandDisplay>().initialize(menuDialogs);
		addToColumn(items, item);
	}
}
