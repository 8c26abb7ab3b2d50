/*
 * Dialog that lists the guild leaderboard through a scroll adder, with cancel, back and a
 * rate-limited refresh button. initialize wires cancel and back to the parent GuildDialogs
 * triggers and leaves the dialog hidden. show rebuilds the list before it becomes visible. A
 * refresh greys out the button and reloads the leaderboard in a coroutine, then redraws the list.
 * Meanwhile Update counts up to refreshTime seconds and then re-enables the button.
 */
using UnityEngine;
using System.Collections;

public class GuildRankDialog : UIDialog
{
	DatabaseManager dbManager;

	private GuildDialogs guildDialogs;

	private GuildRankScrollAdder guildRankScrollAdder;

	UIButton refreshBtn;

	float timer;
	bool isRefresh;
	float refreshTime = 5f;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		guildDialogs = transform.parent.GetComponent<GuildDialogs>();

		guildRankScrollAdder = transform.Find("ScrollField").GetComponent<GuildRankScrollAdder>();
		guildRankScrollAdder.initializingAdder();

		transform.Find("Title").GetComponent<TextMeshEx>().setText(
			dbManager.localeString("dialogs", "guildRank", "title")
		);

		refreshBtn = transform.Find("RefreshButton").GetComponent<UIButton>();
		refreshBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(
			dbManager.localeString("dialogs", "friendList", "refresh")
		);

		UIEventListener uiEvent;

		uiEvent = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		uiEvent.OnTapDelegateList += guildDialogs.exit.turnOn;
		uiEvent.OnPressEndDelegateList += guildDialogs.exit.turnOn;

		uiEvent = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		uiEvent.OnTapDelegateList += guildDialogs.back.turnOn;
		uiEvent.OnPressEndDelegateList += guildDialogs.back.turnOn;

		uiEvent = refreshBtn.transform.GetComponent<UIEventListener>();
		uiEvent.OnTapDelegateList += refresh;
		uiEvent.OnPressEndDelegateList += refresh;

		hide();
	}

	void Update()
	{
		// The timer runs only while the button is locked, and restRefreshButton zeroes it. Each
		// lock therefore lasts about 5 seconds from the tap, however long the download takes.
		if (isRefresh) {
			timer += Time.deltaTime;
			if (timer >= refreshTime) {
				restRefreshButton();
			}
		}
	}

	public void open(bool animated)
	{
		show();
		if (animated) {
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}

	public void updateInfo()
	{
		guildRankScrollAdder.updateInfo();
	}

	void refresh(GameObject go) {
		// Taps during the lockout are ignored, so at most one reload starts in each window.
		if (isRefresh) {
			return;
		}
		disableRefreshButton();

		StartCoroutine(getLeaderBoardBandData());
	}

	IEnumerator getLeaderBoardBandData() {
		SystemDialog.showConnectingSplash();
		yield return StartCoroutine(dbManager.readBandLeaderBoard());
		updateInfo();
		SystemDialog.hideConnectingSplash();
	}

	void disableRefreshButton() {
		refreshBtn.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		refreshBtn.enabled = false;
		isRefresh = true;
	}

	void restRefreshButton() {
		timer = 0f;
		refreshBtn.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
		refreshBtn.enabled = true;
		isRefresh = false;
	}

	public void close()
	{
		hide();
	}

	public override void show()
	{
		// Data is refreshed before base.show so the list is already filled when it appears.
		updateInfo();
		base.show();
	}
}
