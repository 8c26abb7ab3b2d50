using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The nation war rewards of the dialog's nation: the player reward tiers for the place the nation
/// holds now (settings rewards[standing], row 0 while it has no standing). On the self page the
/// tier the player reaches is marked and the player's own row is shown under the list.
/// </summary>
public class NationWarRewardPage : UIIcon
{
	private DatabaseManager dbManager;
	private NationWarRankingDialog nationWarRankingDialog;
	private RankingDisplay playerRankingDisplay;

	public Transform rewardDisplayPrefab;
	public Vector4 margin;
	public Vector4 padding;

	private UIScrollField scrollField;
	private UIContent content;
	private TextMeshEx standingLabel;
	private List<Transform> items = new List<Transform>();

	public void initialize(RankingDisplay playerRankingDisplay)
	{
		dbManager = DatabaseManager.getRuntime();
		nationWarRankingDialog = transform.parent.GetComponent<NationWarRankingDialog>();
		this.playerRankingDisplay = playerRankingDisplay;

		scrollField = transform.Find("ScrollField").GetComponent<UIScrollField>();
		content = scrollField.scrollContent;
		content.transform.localPosition = Vector3.zero;
		standingLabel = transform.Find("Standing").GetComponent<TextMeshEx>();

		hide();
	}

	private void updateInfo()
	{
		int countryID = nationWarRankingDialog.countryID;
		NationWarDymanicInfoObject status = dbManager.nationWarStatus;
		int standing = (status.nationStandings != null && countryID < status.nationStandings.Length) ? status.nationStandings[countryID] : 0;
		RankRewardInfoObject[][] rewards = dbManager.nationWarSettings.rewards;
		RankRewardInfoObject[] tiers = (rewards != null && standing < rewards.Length && rewards[standing] != null) ? rewards[standing] : new RankRewardInfoObject[0];

		standingLabel.setText(standing > 0
			? dbManager.localeStringWithValue(standing, "dialogs", "nationWarRanking", "standing")
			: dbManager.localeString("dialogs", "nationWarRanking", "noStanding"));

		// The player's own place and points, as the ranking page shows them.
		RankingInfoObject self = null;
		if (playerRankingDisplay != null)
		{
			self = new RankingInfoObject(status.standings, status.rankingPoints, new FriendInfoObject(dbManager.userInfo));
			playerRankingDisplay.setItem(self, false);
		}

		for (int i = items.Count; i < tiers.Length; i++)
		{
			createNewElement(i);
		}

		bool currentPlaceFound = false;
		for (int i = 0; i < items.Count; i++)
		{
			if (i < tiers.Length)
			{
				// As on the ranking reward list: the first tier whose standings (negative: any) and
				// points the player meets is the player's.
				bool isCurrentPlace = false;
				if (self != null && !currentPlaceFound)
				{
					isCurrentPlace = (tiers[i].standings < 0 || (self.standingsPoint > 0 && self.standingsPoint <= tiers[i].standings)) && self.ranking >= tiers[i].rankingPoint;
					currentPlaceFound = isCurrentPlace;
				}
				items[i].GetComponent<RankingRewardDisplay>().setData(tiers[i], countryID, i + 1, isCurrentPlace);
				setItemZ(items[i], -0.1f);
			}
			else
			{
				setItemZ(items[i], 50f);
			}
		}

		content.width = scrollField.width;
		content.height = padding.y + padding.w;
		if (tiers.Length > 0)
		{
			content.height += (items[0].GetComponent<UIComponent>().height + margin.y + margin.w) * tiers.Length;
		}
		if (content.height < scrollField.height)
		{
			content.height = scrollField.height;
		}
	}

	/// <summary>Rows out of use are parked at z 50, as the scroll adders do.</summary>
	private void setItemZ(Transform item, float z)
	{
		Vector3 p = item.localPosition;
		p.z = z;
		item.localPosition = p;
	}

	private void createNewElement(int i)
	{
		Transform item = Instantiate<Transform>(rewardDisplayPrefab);
		item.GetComponent<RankingRewardDisplay>().initialize();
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

	public override void show()
	{
		updateInfo();
		base.show();
		content.transform.localPosition = Vector3.zero;
	}
}
