using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills a scroll field with RankingDisplay rows, one per entry of the list it is given. Rows are
/// created on demand and reused; rows beyond the list are parked out of sight.
/// </summary>
public class RankingDialogScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;

	public Transform rankingDisplayPrefab;
	private List<Transform> items = new List<Transform>();
	private List<RankingInfoObjectBase> data = new List<RankingInfoObjectBase>();

	public override void initializingAdder()
	{
		dbManager = DatabaseManager.getRuntime();
		base.initializingAdder();
	}

	/// <summary>
	/// Copies the rows of the list and rebuilds the field from the top.
	/// </summary>
	public void setRankingList(IEnumerable<RankingInfoObjectBase> rankingList)
	{
		data.Clear();
		if (rankingList != null)
		{
			data.AddRange(rankingList);
		}
		content.transform.localPosition = Vector3.zero;
		updateInfo();
	}

	public override void updateInfo()
	{
		for (int i = items.Count; i < data.Count; i++)
		{
			createNewElement(i);
		}

		for (int i = 0; i < items.Count; i++)
		{
			if (i < data.Count)
			{
				RankingDisplay display = items[i].GetComponent<RankingDisplay>();
				display.setItem(data[i], false);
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
		Transform item = Instantiate<Transform>(rankingDisplayPrefab);
		item.GetComponent<RankingDisplay>().initialize();
		addToColumn(items, item);
	}
}
