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

		// The content fits the rows shown, but is never shorter than the field.
		content.width = scrollField.width;
		content.height = padding.y + padding.w;
		if (data.Count > 0)
		{
			content.height += (items[0].GetComponent<UIComponent>().height + margin.y + margin.w) * data.Count;
		}
		if (content.height < scrollField.height)
		{
			content.height = scrollField.height;
		}
	}

	/// <summary>
	/// Rows stack downwards, one row height plus both margins apart; rows must be created in index
	/// order.
	/// </summary>
	protected override void createNewElement(int i)
	{
		Transform item = Instantiate<Transform>(rankingDisplayPrefab);
		item.GetComponent<RankingDisplay>().initialize();
		items.Add(item);
		content.addChild(item.GetComponent<UIIcon>());

		Vector3 position = new Vector3(scrollField.width / 2f, 0f, -0.1f);
		float height = item.GetComponent<UIComponent>().height;
		if (i == 0)
		{
			position.y = -(padding.y + margin.y + height / 2f);
		}
		else
		{
			position.y = items[i - 1].localPosition.y - (height + margin.y + margin.w);
		}
		item.localPosition = position;
	}
}
