/*
 * Renders one row of a ranking reward list: the background, trophy, standings, ranking points,
 * optional blessing icon and gift items. initialize looks up child objects by name and must run
 * once before setData. hide and setCutoff pass on to every item display before calling the base
 * icon.
 */
using UnityEngine;
using System;

public class RankingRewardDisplay : UIIcon {

	private SpriteRenderer background;
	private SpriteRenderer trophyIcon;
	private UILabel standingsLabel;
	private UILabel rankingLabel;
	public ItemDisplay[] itemDisplays;
	private SpriteRenderer blessingIcon;

	public Sprite selfBG;
	public Sprite normalBG;
	public Sprite firstPlace;
	public Sprite secondPlace;
	public Sprite thridPlace;
	public Sprite otherPlace;

	public Sprite[] blessingIcons;

	/** Call one time after instantiated
	*/
	public void initialize() {
		DatabaseManager dbManager = DatabaseManager.getRuntime();

		background = GetComponent<SpriteRenderer>();
		trophyIcon = transform.Find("TrophyIcon").GetComponent<SpriteRenderer>();
		standingsLabel = transform.Find("Standings").GetComponent<UILabel>();
		rankingLabel = transform.Find("RankPoint").GetComponent<UILabel>();

		for (int i = 0; i < itemDisplays.Length; i++) {
			// Each item display must be set up here, because setData, hide and setCutoff all use
			// it afterwards.
			itemDisplays[i].initialize(true, false);
		}

		blessingIcon = transform.Find("BlessingIcon").GetComponent<SpriteRenderer>();
		transform.Find("Condition").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "ranking", "condition"));
		transform.Find("Reward").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "ranking", "reward"));
	}

	public void setData(RankRewardInfoObject data, int countryID, int place, bool isCurrentPlace) {
		if (isCurrentPlace) {
			background.sprite = selfBG;
		} else {
			background.sprite = normalBG;
		}

		if (place == 1) {
			trophyIcon.sprite = firstPlace;
		} else if (place == 2) {
			trophyIcon.sprite = secondPlace;
		} else if (place == 3) {
			trophyIcon.sprite = thridPlace;
		} else {
			trophyIcon.sprite = otherPlace;
		}

		// Zero or negative standings show "--" rather than a number.
		standingsLabel.text = (data.standings > 0) ? data.standings.ToString() : "--";
		rankingLabel.text = data.rankingPoint.ToString();

		int startIndex = 0;
		if (place <= 3) {
			// blessingIcons holds three per country in place order. Country 2 at place 3 uses
			// index 2*3+3-1 = 8.
			blessingIcon.sprite = blessingIcons[countryID * 3 + place-1];
			itemDisplays[0].hide();
			// The top three places give up the first item slot, so their gifts start at slot 1.
			// With four slots, place 2 and two gifts, slot 0 is hidden, slots 1 and 2 show the
			// gifts, and slot 3 is hidden.
			startIndex = 1;
		} else {
			blessingIcon.sprite = null;
		}

		for (int i = startIndex; i < itemDisplays.Length; i++) {
			if ((i-startIndex) < data.gifts.Count) {
				itemDisplays[i].setItem(data.gifts[i-startIndex]);
				itemDisplays[i].show();
			} else {
				itemDisplays[i].hide();
			}
		}
	}

	public override void hide() {
		for (int i = 0; i < itemDisplays.Length; i++) {
			itemDisplays[i].hide();
		}

		base.hide();
	}

	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
		for (int i = 0; i < itemDisplays.Length; i++) {
			itemDisplays[i].setCutoff(_cutoff, _cutoffArea);
		} 
		base.setCutoff(_cutoff, _cutoffArea);
	}
}
