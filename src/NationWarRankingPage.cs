/*
 * One scrollable ranking list inside NationWarRankingDialog. It reads countryID from that parent
 * dialog and shows that nation's list. When it has a player row display, it also fills that row
 * with the player's own standing. The refresh button refetches the lists and is then locked for
 * refreshDelay seconds.
 */
using UnityEngine;
using System.Collections;

public class NationWarRankingPage : UIIcon {
	DatabaseManager dbManager;
	NationWarRankingDialog nationWarRankingDialog;
	RankingDisplay playerRankingDisplay;

	UIButton refreshButton;
	RankingDialogScrollAdder nationWarRankingScrollAdder;

	const float refreshDelay = 10.0f;
	/// <summary>
	/// The timer counts down by Time.deltaTime only while the page is visible, so a hidden page
	/// pauses the lock.
	/// </summary>
	float refreshTimer = 0;

	public void initialize (RankingDisplay playerRankingDisplay) {
		dbManager = DatabaseManager.getRuntime ();
		nationWarRankingDialog = transform.parent.GetComponent <NationWarRankingDialog>();
		this.playerRankingDisplay = playerRankingDisplay;

		refreshButton = transform.Find ("RefreshButton").GetComponent<UIButton> ();
		nationWarRankingScrollAdder = transform.Find ("ScrollField").GetComponent <RankingDialogScrollAdder>();

		this.nationWarRankingScrollAdder.initializingAdder ();

		transform.Find ("RefreshButton/Label").GetComponent <TextMeshEx>().setText(dbManager.localeString ("dialogs", "friendList" , "refresh"));

		UIEventListener listener = refreshButton.GetComponent <UIEventListener>();
		listener.OnTapDelegateList += refreshButtonPress;
		listener.OnPressEndDelegateList += refreshButtonPress;
	}

	void Update () {
		if (!isHiding ()) {
			if (refreshTimer > 0) {
				refreshTimer -= Time.deltaTime;
			} else {
				// This runs on every visible frame once the timer is out, so the button stays
				// enabled and white until the next press.
				refreshButton.enabled = true;
				refreshButton.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (1, 1, 1, 1);
			}
		}
	}

	private void updateInfo () {
		this.nationWarRankingScrollAdder.setRankingList (this.dbManager.nationWarRankingList [this.nationWarRankingDialog.countryID]);

		// This is null for the other-nation page, which shows no player row.
		if (playerRankingDisplay != null) {
			RankingInfoObject SelfRankingInfo = new RankingInfoObject (
				this.dbManager.nationWarStatus.standings,
				this.dbManager.nationWarStatus.rankingPoints,
				new FriendInfoObject (this.dbManager.userInfo)
				);
			playerRankingDisplay.setItem (SelfRankingInfo, false);
		}
	}

	public void refreshButtonPress (GameObject go) {
		refreshTimer = refreshDelay;

		// The button is disabled and greyed before the fetch starts, so it stays locked for the
		// whole delay.
		refreshButton.enabled = false;
		refreshButton.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);

		this.StartCoroutine (refreshButtonPressAnim ());
	}

	private IEnumerator refreshButtonPressAnim () {
		SystemDialog.showConnectingSplash (0.1f);
		yield return this.StartCoroutine (this.dbManager.getNationWarRankingList ());
		SystemDialog.hideConnectingSplash ();

		this.updateInfo ();
	}

	public override void show () {
		this.updateInfo ();
		base.show ();
	}
}
