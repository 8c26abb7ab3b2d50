/*
 * Fills a scroll field with one reward row per tier for the player's rank group, either overall or
 * for their country. setRankingType picks the tier list, scrolls back to the top and calls
 * updateInfo. updateInfo adds rows as needed, fills them, highlights the first tier the player
 * meets and sizes the content. Rows are never destroyed, and extra rows are just hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using yIRC;

public class RankingRewardScrollAdder : UIScrollFieldAdder {

	private DatabaseManager dbManager;
	public Transform rankRewardDisplayPrefab;
	private List<Transform> items = new List<Transform>();
	private int rankingType;
	private List<RankRewardInfoObject> data;

	public override void initializingAdder() {

		dbManager = DatabaseManager.getRuntime();

		base.initializingAdder();
	}

	public override void updateScrollFieldElements() {
	}

	public void setRankingType(int type) {
		rankingType = type;
		if (rankingType == 1) {
			// Type 1 uses the overall reward list and any other value uses the country list, both
			// indexed by the tribe's rankGroup.
			data = dbManager.allRankRewards[dbManager.tribeInfo.rankGroup];
		} else {
			data = dbManager.countryRankRewards[dbManager.tribeInfo.rankGroup];
		}
		content.transform.localPosition = new Vector3(0f, 0f, 0f);
		updateInfo();
	}

	public override void updateInfo() {
		if (items.Count < data.Count) {
			for (int i = items.Count; i < data.Count; i++) {
				createNewElement(i);
			}
		}

		int countryID = (rankingType == 1) ? 0 : dbManager.tribeInfo.country;
		// Takes the first entry of the matching ranking list as the record to compare against each
		// tier.
		RankingInfoObject currentInfo = ((object)((rankingType == 1) ? dbManager.allPlayerRankingList[0] : dbManager.countryRankingList[0])) as RankingInfoObject;
		bool currentPlaceFounded = false;
		for (int i = 0; i < items.Count; i++) {
			if (i < data.Count) {
				bool isCurrentPlace = false;
				if (!currentPlaceFounded) {
					// A tier matches when its standings is negative or at least the record's
					// standingsPoint, and the record's ranking reaches the tier's rankingPoint.
					// Only the first matching tier is highlighted.
					isCurrentPlace = (data[i].standings < 0 || currentInfo.standingsPoint <= data[i].standings) && currentInfo.ranking >= data[i].rankingPoint;
					if (isCurrentPlace) {
						currentPlaceFounded = true;
					}
				}
				items[i].GetComponent<RankingRewardDisplay>().setData(data[i], countryID, i+1, isCurrentPlace);
				showAnItem(items[i]);
			} else {
				hideAnItem(items[i]);
			}
		}

		content.width = scrollField.width;

		// With six or fewer rows the content fills the field. Otherwise the height is the padding
		// plus, for each row, the first row's height and margins, which assumes all rows are the
		// same height.
		if (data.Count <= 6) {
			content.height = scrollField.height;
		} else {
			content.height = (padding.y + padding.w);
			content.height += items[0].GetComponent<UIComponent>().height * data.Count;
			content.height += (margin.y + margin.w) * data.Count;
		}
	}

	protected override void createNewElement(int i) {
		Transform newTransform = Instantiate(rankRewardDisplayPrefab);
		newTransform.GetComponent<RankingRewardDisplay>().initialize();
		items.Add(newTransform);
		content.addChild(newTransform.GetComponent<UIIcon>());

		Vector3 position = new Vector3(4.28f, 0f, -0.1f);
		float height = newTransform.GetComponent<UIComponent>().height;
		// Rows must be created in index order, because each row is placed from the previous row's
		// y. Row 0 is centered padding.y + margin.y below the top, and each later row sits height
		// + margin.w + margin.y lower.
		switch (i) {
			case 0:
				position.y = 0f-(padding.y+ margin.y + height/2);
				break;
			default:
				position.y = items[i-1].localPosition.y;
				position.y -= (height + margin.w + margin.y);
				break;
		}

		newTransform.localPosition = position;
	}
}
