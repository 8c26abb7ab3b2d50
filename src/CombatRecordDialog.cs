using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The battle log dialog: loads the PvP logs from the server and lists the raids the player made
/// or suffered; a chosen log can be watched as a replay when one was recorded, and its opponent
/// taken on again (revenge, try again) through the opponent screen.
/// </summary>
public class CombatRecordDialog : UIDialog
{
	public PvPRecordPage attackRecordPage;
	public PvPRecordPage defenseRecordPage;

	public PvPlogSummaryInfoObject selectedLog { get; private set; }

	public override void initialize()
	{
		base.initialize();
		attackRecordPage.initialize(this);
		if (defenseRecordPage != null) {
			defenseRecordPage.initialize(this);
		}
		// The cancel button closes the battle log through the dialogs' flow.
		PvPDialogs pvpDialogs = GetComponentInParent<PvPDialogs>();
		Transform cancel = transform.Find("ButtonCancel");
		if (pvpDialogs != null && cancel != null) {
			UIEventListener el = cancel.GetComponent<UIEventListener>();
			el.OnTapDelegateList += pvpDialogs.exit.turnOn;
			el.OnPressEndDelegateList += pvpDialogs.exit.turnOn;
		}
	}

	public IEnumerator open()
	{
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		yield return dbManager.StartCoroutine(dbManager.readPvpLogList());
		attackRecordPage.setPvPLog(dbManager.pvpAttackerRaidLogs);
		attackRecordPage.resetScrollAdder();
		if (defenseRecordPage != null) {
			defenseRecordPage.setPvPLog(dbManager.pvpDefenderRaidLogs);
			defenseRecordPage.resetScrollAdder();
		}
		show();
	}

	/// <summary>
	/// Loads the replay of the chosen log and, when it loaded correctly, starts watching it.
	/// </summary>
	public void selectLog(PvPlogSummaryInfoObject log)
	{
		selectedLog = log;
		if (log.haveReplay) {
			StartCoroutine(playReplay(log));
		}
	}

	public void revenge(PvPlogSummaryInfoObject log)
	{
		selectedLog = log;
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		StartCoroutine(loadOpponent(succeeded => dbManager.revenge(log, succeeded)));
	}

	public void tryAgain(PvPlogSummaryInfoObject log)
	{
		selectedLog = log;
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		StartCoroutine(loadOpponent(succeeded => dbManager.tryAgain(log, succeeded)));
	}

	/// <summary>
	/// Loads the log's opponent through the given call; when it loaded, the opponent screen follows
	/// the battle log as it follows the mode choice for a raid (back returns to the log).
	/// </summary>
	private IEnumerator loadOpponent(System.Func<System.Action<bool>, IEnumerator> call)
	{
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		bool loaded = false;
		yield return dbManager.StartCoroutine(call(ok => loaded = ok));
		PvPDialogs pvpDialogs = GetComponentInParent<PvPDialogs>();
		if (loaded && pvpDialogs != null && dbManager.pvpSetInfoObject != null && dbManager.enemyTribeInfo != null) {
			WindowManager.getRuntime().Add("pvpDialogs", PvPDialogs.PvPDialogEntry.opponentSelect);
			pvpDialogs.next.turnOn();
		}
	}

	private IEnumerator playReplay(PvPlogSummaryInfoObject log)
	{
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		yield return dbManager.StartCoroutine(dbManager.readReplay(log));
		if (log.isLoadReplayCorrect && dbManager.replayInfo != null) {
			// The replay's sides stand in for ours and the enemy's while it plays.
			dbManager.tribeInfoBackup = dbManager.replayInfo.offensiveInfo;
			dbManager.backupGuildSummary = dbManager.replayInfo.offensiveGuildSummary;
			dbManager.enemyTribeInfo = dbManager.replayInfo.defenseInfo;
			dbManager.enemyGuildSummary = dbManager.replayInfo.defenseGuildSummary;
			dbManager.backupDinoSkinsList = new List<int>(dbManager.replayInfo.offensDinoSkins);
			// The battle log's screen filter (it outlives the scene) would lie over the replay's close button.
			CameraControl.getRuntime().hideFilter();
			LoadingScreen.loadNextScene("PVPTest");
		}
	}
}
