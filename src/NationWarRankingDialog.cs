/*
 * Ranking dialog for the nation war, with four pages: ranking and rewards, each for the player's
 * own nation or for another one. open picks the rewards page for the given nation, and show runs
 * updateInfo to display the page held in curPage. The toggle and back buttons switch between
 * ranking and rewards, or leave the dialog. The ranking pages fetch the ranking list first when it
 * is empty or older than refreshTimeout, and hide closes every page before the base hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NationWarRankingDialog : UIDialog {
	DatabaseManager dbManager;
	NationWarDialogs nationWarDialogs;

	TextMeshEx title;

	/// <summary>
	/// This is the index of the nation being viewed, counted from 0. The ranking pages read it from
	/// their parent dialog.
	/// </summary>
	[ReadOnly]
	public int countryID = 0;
	[ReadOnly]
	public bool isSelf = false;

	TextMeshEx pageToggleBtnLabel;
	NationWarRankingPage selfRankingPage;
	NationWarRankingPage otherRankingPage;
	NationWarRewardPage selfRewardPage;
	NationWarRewardPage otherRewardPage;

	UIIcon selfTabArea;
	UIIcon otherTabArea;

	RankingDisplay playerRankingDisplay;

	enum RankingPages {
		selfRanking,
		otherRanking,
		selfRewards,
		otherRewards
	};
	RankingPages curPage;

	/// <summary>
	/// The war times are epoch milliseconds and are compared with DatabaseManager.now, so 150000 is
	/// 150 seconds.
	/// </summary>
	private const long refreshTimeout = 150000;
	/// <summary>
	/// This is static, so every instance of the dialog shares the last fetch time. Starting at -1,
	/// the timeout test passes for any now past 149999.
	/// </summary>
	private static long lastRefreshTime = -1;

	public override void initialize () {
		dbManager = DatabaseManager.getRuntime ();
		nationWarDialogs = transform.parent.GetComponent<NationWarDialogs> ();

		title = transform.Find ("Title").GetComponent <TextMeshEx> ();
		playerRankingDisplay = transform.Find ("PlayerRankingDisplay").GetComponent<RankingDisplay> ();
		playerRankingDisplay.initialize ();

		selfRankingPage = transform.Find ("SelfRankingPage").GetComponent <NationWarRankingPage> ();
		// Only the self pages get the player's row display. The other-nation pages get null and
		// skip it.
		selfRankingPage.initialize (playerRankingDisplay);
		otherRankingPage = transform.Find ("OtherRankingPage").GetComponent <NationWarRankingPage> ();
		otherRankingPage.initialize (null);
		selfRewardPage = transform.Find ("SelfRewardPage").GetComponent <NationWarRewardPage> ();
		selfRewardPage.initialize (playerRankingDisplay);
		otherRewardPage = transform.Find ("OtherRewardPage").GetComponent <NationWarRewardPage> ();
		otherRewardPage.initialize (null);
		selfTabArea = transform.Find ("SelfTabArea").GetComponent <UIIcon> ();
		otherTabArea = transform.Find ("OtherTabArea").GetComponent <UIIcon> ();

		pageToggleBtnLabel = transform.Find ("ShowRewardBtn/Label").GetComponent <TextMeshEx>();
		UIEventListener listener;

		listener = transform.Find ("ButtonCancel").GetComponent <UIEventListener>();
		listener.OnTapDelegateList += nationWarDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += nationWarDialogs.exit.turnOn;

		listener = transform.Find ("ButtonBack").GetComponent <UIEventListener>();
		listener.OnTapDelegateList += backBtnPress;
		listener.OnPressEndDelegateList += backBtnPress;

		listener = transform.Find ("ShowRewardBtn").GetComponent <UIEventListener>();
		listener.OnTapDelegateList += togglePages;
		listener.OnPressEndDelegateList += togglePages;

		hide ();
	}

	public void open (bool animated, int countryID) {
		this.countryID = countryID;
		// tribeInfo.country counts from 1 and countryID counts from 0, so country 2 matches
		// countryID 1.
		this.isSelf = (countryID == this.dbManager.tribeInfo.country - 1);
		if (this.isSelf) {
			// The dialog always opens on a rewards page, and the show call below draws it through
			// updateInfo.
			curPage = RankingPages.selfRewards;
		} else {
			curPage = RankingPages.otherRewards;
		}

		show ();
		if (animated) {
			gameObject.AddComponent <BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play (gameObject, "SE_Fuse", 0.5f);
		}
	}

	private void updateInfo () {
		switch (this.curPage) {
		case RankingPages.selfRanking:
			this.showSelfRankingPage ();
			break;

		case RankingPages.otherRanking:
			this.showOtherRankingPage ();
			break;

		case RankingPages.selfRewards:
			this.showSelfRewardPage ();
			break;

		case RankingPages.otherRewards:
			this.showOtherRewardPage ();
			break;
		}
	}

	private void showSelfRankingPage () {
		this.StartCoroutine (this.showSelfRankingPageAnim ());
	}

	private IEnumerator showSelfRankingPageAnim () {
		// curPage is set before the fetch yields, so a toggle pressed during loading already sees
		// a ranking page.
		curPage = RankingPages.selfRanking;

		// A fetch happens when list 0 is empty or the last fetch is too old. Example: after a
		// fetch at 1000000, there is no refetch until now passes 1150000.
		if (this.dbManager.nationWarRankingList [0].Count == 0 || DatabaseManager.now > lastRefreshTime + refreshTimeout) {
			SystemDialog.showConnectingSplash (0.1f);
			yield return this.StartCoroutine (this.dbManager.getNationWarRankingList ());
			lastRefreshTime = DatabaseManager.now;
			SystemDialog.hideConnectingSplash ();
		}

		this.title.setText (this.dbManager.localeString ("dialogs", "nationWarRanking", "title"));
		// Each page sets both the title and the toggle button label, because both differ between
		// ranking and reward pages.
		this.pageToggleBtnLabel.setText (this.dbManager.localeString ("dialogs", "ranking", "pageToggleBtn"));

		this.selfRankingPage.show ();
		this.otherRankingPage.hide ();
		this.selfRewardPage.hide ();
		this.otherRewardPage.hide ();

		this.selfTabArea.show ();
		this.otherTabArea.hide ();

		// The player's own row shows only with the self pages.
		this.playerRankingDisplay.show ();
	}

	private void showOtherRankingPage () {
		this.StartCoroutine (this.showOtherRankingPageAnim ());
	}

	private IEnumerator showOtherRankingPageAnim () {
		curPage = RankingPages.otherRanking;

		// This uses the same refresh rule and the same shared timestamp as the self ranking page.
		if (this.dbManager.nationWarRankingList [0].Count == 0 || DatabaseManager.now > lastRefreshTime + refreshTimeout) {
			SystemDialog.showConnectingSplash (0.1f);
			yield return this.StartCoroutine (this.dbManager.getNationWarRankingList ());
			lastRefreshTime = DatabaseManager.now;
			SystemDialog.hideConnectingSplash ();
		}

		this.title.setText (this.dbManager.localeString ("dialogs", "nationWarRanking", "title"));
		this.pageToggleBtnLabel.setText (this.dbManager.localeString ("dialogs", "ranking", "pageToggleBtn"));

		this.selfRankingPage.hide ();
		this.otherRankingPage.show ();
		this.selfRewardPage.hide ();
		this.otherRewardPage.hide ();

		this.selfTabArea.hide ();
		this.otherTabArea.show ();

		this.playerRankingDisplay.hide ();
	}

	/// <summary>
	/// Reward pages switch at once, with no fetch.
	/// </summary>
	private void showSelfRewardPage () {
		curPage = RankingPages.selfRewards;

		this.title.setText(this.dbManager.localeString ("dialogs", "nationWarRanking", "RankingReward"));
		this.pageToggleBtnLabel.setText (this.dbManager.localeString ("dialogs", "ranking", "title"));

		this.selfRankingPage.hide ();
		this.otherRankingPage.hide ();
		this.selfRewardPage.show ();
		this.otherRewardPage.hide ();

		this.selfTabArea.show ();
		this.otherTabArea.hide ();

		this.playerRankingDisplay.show ();
	}

	private void showOtherRewardPage () {
		curPage = RankingPages.otherRewards;

		this.title.setText (this.dbManager.localeString ("dialogs", "nationWarRanking", "RankingReward"));
		this.pageToggleBtnLabel.setText (this.dbManager.localeString ("dialogs", "ranking", "title"));

		this.selfRankingPage.hide ();
		this.otherRankingPage.hide ();
		this.selfRewardPage.hide ();
		this.otherRewardPage.show ();

		this.selfTabArea.hide ();
		this.otherTabArea.show ();

		this.playerRankingDisplay.hide ();
	}

	/// <summary>
	/// Flips between ranking and rewards while keeping the self or other side chosen by isSelf. The
	/// GameObject argument is unused.
	/// </summary>
	public void togglePages (GameObject go) {
		if (curPage == RankingPages.selfRanking || curPage == RankingPages.otherRanking) {
			if (this.isSelf) {
				curPage = RankingPages.selfRewards;
			} else {
				curPage = RankingPages.otherRewards;
			}
		} else {
			if (this.isSelf) {
				curPage = RankingPages.selfRanking;
			} else {
				curPage = RankingPages.otherRanking;
			}
		}
		this.updateInfo ();
	}

	public void backBtnPress (GameObject go) {
		// From a ranking page, Back returns to the rewards page. From a rewards page, it hands off
		// to the parent's back action.
		if (curPage == RankingPages.selfRanking || curPage == RankingPages.otherRanking) {
			this.togglePages (go);
		} else {
			this.nationWarDialogs.back.turnOn ();
		}
	}

	public void close () {
		hide ();
	}

	/// <summary>
	/// updateInfo runs before the base show, so the page for curPage is set up as the dialog
	/// appears.
	/// </summary>
	public override void show () {
		this.updateInfo ();
		base.show ();
	}

	/// <summary>
	/// Every page, tab area and the player row are hidden one by one before the base hide.
	/// </summary>
	public override void hide () {
		selfRankingPage.hide ();
		otherRankingPage.hide ();
		selfRewardPage.hide ();
		otherRewardPage.hide ();

		selfTabArea.hide ();
		otherTabArea.hide ();

		playerRankingDisplay.hide ();

		base.hide ();
	}
}
