using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the PvP dialogs as flows: choosing the battle mode, choosing an opponent (attack, refresh, give up), the battle
/// log, and choosing an arena dino. Each flow hides the navigation bars while it runs and, when
/// it ends, goes back, moves on or clears the window stack.
/// </summary>
public class PvPDialogs : DialogEntries
{
	public enum PvPDialogEntry
	{
		selectMode,
		opponentSelect,
		record,
		selectArenaDino
	}

	public CombatModeSelectDialog combatModeSelectDialog;
	public PvPOpponentSelectDialog opponentSelectDialog;
	public CombatRecordDialog combatRecordDialog;

	public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger back = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger attack = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger refresh = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger abort = new CoroutineUtility.Trigger();

	/// <summary>
	/// Server time (ms) the current opponent was offered at; 0 when there is none. The opponent
	/// screen counts the give-up time from it.
	/// </summary>
	public long lastOpponentCandidatesTime = 0;

	private WindowManager windowManager;
	private CameraControl cameraCtrl;
	private DatabaseManager dbManager;
	private bool flowControlInAction;

	public void initialize()
	{
		windowManager = WindowManager.getRuntime();
		cameraCtrl = CameraControl.getRuntime();
		dbManager = DatabaseManager.getRuntime();
		if (opponentSelectDialog != null) {
			opponentSelectDialog.initialize(windowManager);
			opponentSelectDialog.hide();
			// Its labels show whatever the dialog's state: the dialog stays off while unused.
			opponentSelectDialog.gameObject.SetActive(false);
		}
		if (combatRecordDialog != null) {
			combatRecordDialog.initialize();
			combatRecordDialog.hide();
		}
	}

	/// <summary>
	/// param[0] is the PvPDialogEntry; selectArenaDino takes the ArenaModeSet as param[1];
	/// opponentSelect takes as param[1] the PvpModeSet of the opponent to find (raid), or nothing
	/// when the opponent is loaded already (revenge, try again, a friend).
	/// </summary>
	public override void open(params object[] param)
	{
		if (flowControlInAction || param == null || param.Length == 0) {
			return;
		}
		PvPDialogEntry entry = (PvPDialogEntry)param[0];
		switch (entry) {
		case PvPDialogEntry.selectMode:
			StartCoroutine(selectModeFlowControl());
			break;
		case PvPDialogEntry.opponentSelect:
			StartCoroutine(opponentSelectFlowControl(param.Length > 1 && (PvpModeSet)param[1] == PvpModeSet.raid));
			break;
		case PvPDialogEntry.record:
			StartCoroutine(recordFlowControl());
			break;
		case PvPDialogEntry.selectArenaDino:
			ArenaModeSet mode = param.Length > 1 ? (ArenaModeSet)param[1] : ArenaModeSet.Rank;
			StartCoroutine(selectArenaDinoFlowControl(mode));
			break;
		}
	}

	/// <summary>
	/// The screen filter goes at filterZ, behind the flow's dialog.
	/// </summary>
	void startControlFlow(float filterZ = -5f)
	{
		next.reset();
		back.reset();
		exit.reset();
		attack.reset();
		refresh.reset();
		abort.reset();
		flowControlInAction = true;
		windowManager.hideNaviBars();
		cameraCtrl.showFilter(filterZ);
	}

	void endControlFlow()
	{
		flowControlInAction = false;
		cameraCtrl.hideFilter();
		windowManager.showNaviBars();
		if (next.isOn()) {
			windowManager.openLastDialog();
		} else if (back.isOn()) {
			windowManager.popLastDialog();
			windowManager.openLastDialog();
		} else {
			windowManager.clearStack();
		}
	}

	/// <summary>
	/// True once next, back or exit is on; next and back are set again before leaving, for endControlFlow
	/// to see. A log's revenge or try again moves on to the opponent screen through next.
	/// </summary>
	bool leaving()
	{
		if (next.isOn()) {
			next.turnOn();
			return true;
		}
		if (back.isOn()) {
			back.turnOn();
			return true;
		}
		return exit.isOn();
	}

	/// <summary>
	/// The battle mode choice (PvE, raid, rank, arena); the mode buttons move on through next.
	/// </summary>
	IEnumerator selectModeFlowControl()
	{
		startControlFlow();
		combatModeSelectDialog.gameObject.SetActive(true);
		while (!leaving()) {
			yield return null;
		}
		combatModeSelectDialog.gameObject.SetActive(false);
		endControlFlow();
	}

	/// <summary>
	/// Finds a raid opponent first when asked to, then shows it. The opponent screen's corner groups
	/// sit at the screen anchors (z -1.1), so the filter goes just behind them.
	/// </summary>
	IEnumerator opponentSelectFlowControl(bool findRaid)
	{
		startControlFlow(-0.9f);
		if (findRaid) {
			yield return dbManager.StartCoroutine(dbManager.readRaidPvp(0));
		}
		if (dbManager.pvpSetInfoObject == null || dbManager.enemyTribeInfo == null) {
			back.turnOn();
			endControlFlow();
			yield break;
		}
		lastOpponentCandidatesTime = offerTime();
		opponentSelectDialog.gameObject.SetActive(true);
		opponentSelectDialog.open();
		while (true) {
			if (back.isOn()) {
				back.turnOn();
				lastOpponentCandidatesTime = 0;
				break;
			}
			if (exit.isOn() || abort.isOn()) {
				lastOpponentCandidatesTime = 0;
				break;
			}
			if (refresh.isOn()) {
				refresh.reset();
				if (dbManager.pvpSetInfoObject != null && dbManager.pvpSetInfoObject.isRaidMode()) {
					yield return dbManager.StartCoroutine(dbManager.readRaidPvp(0));
				} else {
					// A rank opponent is changed for soul gems (the button shows pvpRankChangeCost).
					yield return dbManager.StartCoroutine(dbManager.resetRankPvp(dbManager.currentDifficulty));
				}
				lastOpponentCandidatesTime = offerTime();
				opponentSelectDialog.updateInfo();
			}
			if (attack.isOn()) {
				// The battle scene takes over; the window stack is cleared on the way out.
				lastOpponentCandidatesTime = 0;
				opponentSelectDialog.close();
				opponentSelectDialog.gameObject.SetActive(false);
				endControlFlow();
				LoadingScreen.loadNextScene("PVPTest");
				yield break;
			}
			yield return null;
		}
		opponentSelectDialog.close();
		opponentSelectDialog.gameObject.SetActive(false);
		endControlFlow();
	}

	/// <summary>
	/// When the opponent is offered, for the opponent screen's give-up countdown: only a raid or a
	/// rank try-again or revenge is given up after a while; any other opponent (0) waits.
	/// </summary>
	long offerTime()
	{
		PvPSetInfoObject pvpSet = dbManager.pvpSetInfoObject;
		bool givenUp = pvpSet.isRaidMode() || pvpSet.pvpMode == PvpModeSet.rankTryAgain || pvpSet.pvpMode == PvpModeSet.rankRevenge;
		return givenUp ? DatabaseManager.now : 0;
	}

	IEnumerator recordFlowControl()
	{
		startControlFlow();
		yield return StartCoroutine(combatRecordDialog.open());
		while (!leaving()) {
			yield return null;
		}
		combatRecordDialog.hide();
		endControlFlow();
	}

	/// <summary>
	/// Loads the arena opponent for a ranked match (revenge and retry have loaded theirs already),
	/// then goes to the arena scene; without an opponent, or without the tribe's arena dino to fight
	/// with, it goes back.
	/// </summary>
	IEnumerator selectArenaDinoFlowControl(ArenaModeSet mode)
	{
		startControlFlow();
		if (!dbManager.tribeInfo.dinos.Exists(x => x.id == dbManager.tribeInfo.arenaAttackerDinoId)) {
			back.turnOn();
			endControlFlow();
			yield break;
		}
		if (mode == ArenaModeSet.Rank) {
			yield return dbManager.StartCoroutine(dbManager.readArenaMatch());
		}
		if (dbManager.arenaSetInfoObject != null) {
			dbManager.arenaSetInfoObject.arenaMode = mode;
			endControlFlow();
			LoadingScreen.loadNextScene("DVD");
		} else {
			back.turnOn();
			endControlFlow();
		}
	}
}
