using System.Collections;
using UnityEngine;

/// <summary>
/// The nation war scene's dialogs: the war's rules and times, a nation's rankings and rewards, and
/// the opponents to attack at a battle point.
/// Each runs as a flow that ends on next, back or exit; endControlFlow then moves the window stack
/// the way the other dialog groups do. Only one flow runs at a time.
/// </summary>
public class NationWarDialogs : DialogEntries
{
	public enum NationWarDialogEntry
	{
		info,
		ranking,
		winBattleReward,
		selectOpponent
	}

	private NationWarInfoDialog _nationWarInfoDialog;
	private NationWarRankingDialog _nationWarRankingDialog;
	private NationWarOpponentDialog _nationWarOpponentDialog;

	/// <summary>Dialogs are created under this object on first use and reused afterwards.</summary>
	public NationWarInfoDialog nationWarInfoDialog {
		get {
			if (_nationWarInfoDialog == null) {
				_nationWarInfoDialog = UIDialog.create("UI/NationWarDialog/NationWarInfoDialog", this, new Vector3(0f, -0.2f, -0.1f)) as NationWarInfoDialog;
			}
			return _nationWarInfoDialog;
		}
	}

	public NationWarRankingDialog nationWarRankingDialog {
		get {
			if (_nationWarRankingDialog == null) {
				_nationWarRankingDialog = UIDialog.create("UI/NationWarDialog/NationWarRankingDialog", this, new Vector3(0f, -0.2f, -0.1f)) as NationWarRankingDialog;
			}
			return _nationWarRankingDialog;
		}
	}

	public NationWarOpponentDialog nationWarOpponentDialog {
		get {
			if (_nationWarOpponentDialog == null) {
				_nationWarOpponentDialog = UIDialog.create("UI/NationWarDialog/NationWarOpponentDialog", this, new Vector3(0f, -0.2f, -0.1f)) as NationWarOpponentDialog;
			}
			return _nationWarOpponentDialog;
		}
	}

	private DatabaseManager dbManager;
	private WindowManager windowManager;
	private CameraControl cameraCtrl;

	private bool flowControlInAction;

	public Collider2D collider2D { get; private set; }

	public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger back = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		windowManager = WindowManager.getRuntime();
		cameraCtrl = CameraControl.getRuntime();

		UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());
		collider2D = GetComponent<Collider2D>();
		collider2D.enabled = false;
		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnTapDelegateList += exit.turnOn;
		listener.OnPressEndDelegateList += exit.turnOn;
	}

	/// <summary>
	/// param[0] is the NationWarDialogEntry; ranking takes the zero-based nation id next.
	/// winBattleReward shows the rewards of the player's own nation. selectOpponent takes the battle
	/// point's id and the member ids of the opponents shown there last (-1 where none).
	/// </summary>
	public override void open(params object[] param)
	{
		if (flowControlInAction) {
			return;
		}
		if (param == null || param.Length == 0) {
			return;
		}

		NationWarDialogEntry entry = (NationWarDialogEntry)param[0];
		switch (entry) {
		case NationWarDialogEntry.info:
			StartCoroutine(infoDialogFlowControl());
			break;
		case NationWarDialogEntry.ranking:
			StartCoroutine(rankingDialogFlowControl((int)param[1]));
			break;
		case NationWarDialogEntry.winBattleReward:
			StartCoroutine(rankingDialogFlowControl(dbManager.tribeInfo.country - 1));
			break;
		case NationWarDialogEntry.selectOpponent:
			StartCoroutine(selectOpponentFlowControl((int)param[1], (int[])param[2]));
			break;
		}
	}

	private void startControlFlow()
	{
		next.reset();
		back.reset();
		exit.reset();
		flowControlInAction = true;

		collider2D.enabled = true;
		windowManager.hideNaviBars();
		cameraCtrl.showFilter(-5f);
	}

	private void endControlFlow()
	{
		flowControlInAction = false;

		collider2D.enabled = false;
		cameraCtrl.hideFilter();

		if (next.isOn()) {
			windowManager.openLastDialog();
		} else if (back.isOn()) {
			windowManager.popLastDialog();
			windowManager.openLastDialog();
		} else {
			windowManager.clearStack();
			if (windowManager.isShowing()) {
				windowManager.openLastDialog();
			}
		}

		if (!windowManager.isShowing()) {
			windowManager.showNaviBars();
		}
	}

	/// <summary>Waits until one of the triggers ends the flow; next and back are set again for endControlFlow.</summary>
	private IEnumerator waitForEnd()
	{
		while (true) {
			if (next.isOn()) {
				next.turnOn();
				break;
			}
			if (exit.isOn()) {
				break;
			}
			if (back.isOn()) {
				back.turnOn();
				break;
			}
			yield return null;
		}
	}

	private IEnumerator infoDialogFlowControl()
	{
		startControlFlow();
		nationWarInfoDialog.open(windowManager.animationTrigger.isOn());
		yield return StartCoroutine(waitForEnd());
		nationWarInfoDialog.close();
		endControlFlow();
	}

	private IEnumerator rankingDialogFlowControl(int countryID)
	{
		startControlFlow();
		nationWarRankingDialog.open(windowManager.animationTrigger.isOn(), countryID);
		yield return StartCoroutine(waitForEnd());
		nationWarRankingDialog.close();
		endControlFlow();
	}

	/// <summary>
	/// Reads the point's opponents and keeps their member ids for the next reading (the opponent
	/// screen's back comes here again); without any it goes back. A chosen one moves on to the
	/// opponent screen.
	/// </summary>
	private IEnumerator selectOpponentFlowControl(int pointID, int[] opponentIDs)
	{
		startControlFlow();
		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(dbManager.readNationWarOpponents(pointID, opponentIDs));
		SystemDialog.hideConnectingSplash();
		for (int i = 0; i < opponentIDs.Length; i++) {
			opponentIDs[i] = i < dbManager.nationWarOpponents.Count ? dbManager.nationWarOpponents[i].tribe.memberID : -1;
		}
		if (dbManager.nationWarOpponents.Count == 0) {
			back.turnOn();
		} else {
			nationWarOpponentDialog.open(windowManager.animationTrigger.isOn());
			yield return StartCoroutine(waitForEnd());
			nationWarOpponentDialog.close();
		}
		endControlFlow();
	}
}
