using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills the recruit dialog's scroll field with one row per player asking to join. Rows are created
/// on demand and reused; rows beyond the candidates are parked out of sight.
/// </summary>
public class GuildRecruitScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;
	private GuildRecruitDialog guildRecruitDialog;

	public Transform guildRecruitDisplayPrefab;
	private List<Transform> items = new List<Transform>();

	public void initializingAdder(GuildRecruitDialog guildRecruitDialog)
	{
		dbManager = DatabaseManager.getRuntime();
		this.guildRecruitDialog = guildRecruitDialog;
		base.initializingAdder();
	}

	public override void updateScrollFieldElements()
	{
	}

	/// <summary>
	/// The newest login first, as the member list sorts by time; the candidates list itself keeps
	/// its order.
	/// </summary>
	public override void updateInfo()
	{
		List<GuildMemberInfoObject> candidates = new List<GuildMemberInfoObject>(dbManager.guildCandidates);
		candidates.Sort((x, y) => y.lastConnectionTime.CompareTo(x.lastConnectionTime));

		for (int i = items.Count; i < candidates.Count; i++)
		{
			createNewElement(i);
		}

		for (int i = 0; i < items.Count; i++)
		{
			if (i < candidates.Count)
			{
				items[i].GetComponent<GuildRecruitDisplay>().setItem(candidates[i]);
				showAnItem(items[i]);
			}
			else
			{
				hideAnItem(items[i]);
			}
		}

		content.width = scrollField.width;
		content.height = padding.y + padding.w;
		if (candidates.Count > 0)
		{
			content.height += (items[0].GetComponent<UIComponent>().height + margin.y + margin.w) * candidates.Count;
		}
		if (content.height < scrollField.height)
		{
			content.height = scrollField.height;
		}
	}

	/// <summary>Rows stack downwards and must be created in index order.</summary>
	protected override void createNewElement(int i)
	{
		Transform item = Instantiate<Transform>(guildRecruitDisplayPrefab);
		item.GetComponent<GuildRecruitDisplay>().initialize(guildRecruitDialog);
		items.Add(item);
		content.addChild(item.GetComponent<UIIcon>());

		Vector3 localPosition = new Vector3(scrollField.width / 2f, 0f, -0.1f);
		float height = item.GetComponent<UIComponent>().height;
		if (i == 0)
		{
			localPosition.y = -padding.y - (margin.y + height / 2f);
		}
		else
		{
			localPosition.y = items[i - 1].localPosition.y - height - (margin.y + margin.w);
		}
		item.localPosition = localPosition;
	}
}
