/*
 * Static coroutine entry points for game-wide modal dialogs, run by callers with StartCoroutine.
 * Most dialogs are instantiated from Resources prefabs on first use, cached in static fields and
 * reused, while announceDialog creates and destroys one per call. The usual sequence is: create if
 * needed, fill empty button labels from the DatabaseManager locale table, show the shared camera
 * filter, show the dialog, then yield a frame at a time until its result leaves -1. After that the
 * result goes to the callback and the filter is hidden. checkRankLevelDialog and hocExpiredDialog
 * first read and write DatabaseManager state to decide what to show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SystemDialog : MonoBehaviour
{
	/// <summary>
	/// A single filter is shared by every dialog here. It is created on the first show or hide
	/// call.
	/// </summary>
	static CameraFilter cameraFilter = null;

	static YesNoDialog yesNoDialogTransform;
	static YesNoCancelDialog yesNoCancelDialogTransform;
	static ConfirmDialog confirmDialogTransform;
	static InputDialog inputDialogTransform;
	static ConfirmSpendSoulgemDialog confirmSpendSoulgemDialogTransform;
	static TribeLevelUpDialog tribalLevelUpDialogTransform;
	static ConnectingSplash connectingTransform;
	static StoreLevelUpDialog storeLevelUpDialogTransform;
	static RankLevelDialog rankLevelDialogTransform;
	static TextInfoDialog textInfoDialogTransform;
	static BindAccountDialog bindAccountDialogTransform;
	
	public SystemDialog()
	{
	}

	public void initialize()
	{
	}
	
	// camera filter
	public static void showCameraFilter(float zOverride = -8.5f)
	{
		if (cameraFilter == null)
		{
			createCameraFilter();
		}
		cameraFilter.show(zOverride);
	}

	public static void hideCameraFilter()
	{
		// hide also creates the filter when absent, so calling it before any show does not
		// dereference null.
		if (cameraFilter == null)
		{
			createCameraFilter();
		}
		cameraFilter.hide();
	}

	static void createCameraFilter()
	{
		// Each prefab is instantiated and then initialize() is called before the component is
		// first used.
		cameraFilter = Instantiate(Resources.Load<Transform>("Camera/CameraFilter")).GetComponent<CameraFilter>();
		cameraFilter.initialize();
	}

	// yes or no dialog
	public static IEnumerator yesNoDialog(string text, System.Action<int> result, string yesBtnText = "", string noBtnText = "")
	{
		// create
		if (yesNoDialogTransform == null)
		{
			// Created once; later calls reuse the same instance and its static reference.
			createYesNoDialog();
		}

		//yesBtnTextとnoBtnTextを初期化
		if (string.IsNullOrEmpty(yesBtnText)) {
			// An empty or null label falls back to a hard-coded literal. When a Database object
			// exists, the literal is replaced with the localized "confirm" string.
			yesBtnText = "確認";
			GameObject dbObj = GameObject.Find("Database");
			if (dbObj != null) {
				yesBtnText = dbObj.GetComponent<DatabaseManager>().localeString("dialogs","confirm");
			}		
		}
		if (string.IsNullOrEmpty(noBtnText)) {
			// Same fallback for the second button, using the localized "cancel" string.
			noBtnText = "取消";
			GameObject dbObj = GameObject.Find("Database");
			if (dbObj != null) {
				noBtnText = dbObj.GetComponent<DatabaseManager>().localeString("dialogs","cancel");
			}		
		}		
		
		// show
		showCameraFilter();
		yesNoDialogTransform.show(text, yesBtnText, noBtnText);
		
		// wait until user choose
		while (yesNoDialogTransform.result == -1)
		{
			// Waits one frame per pass. The loop ends when a button handler on the dialog sets
			// result.
			yield return null;
		}
		
		// The callback must be non-null. It runs before the filter is hidden.
		result(yesNoDialogTransform.result);
		
		// hide camera filter
		hideCameraFilter();
	}

	static void createYesNoDialog()
	{
		yesNoDialogTransform = Instantiate(Resources.Load<Transform>("UI/SystemDialog/YesNoDialog")).GetComponent<YesNoDialog>();
		yesNoDialogTransform.initialize();
	}

	// yes, no or cancel dialog
	public static IEnumerator yesNoCancelDialog(string text, System.Action<int> result, string yesBtnText = "", string noBtnText = "")
	{
		// create
		if (yesNoCancelDialogTransform == null)
		{
			createYesNoCancelDialog();
		}

		//yesBtnTextとnoBtnTextを初期化
		if (string.IsNullOrEmpty(yesBtnText)) {
			// Label defaults follow the same rule as yesNoDialog.
			yesBtnText = "確認";
			GameObject dbObj = GameObject.Find("Database");
			if (dbObj != null) {
				yesBtnText = dbObj.GetComponent<DatabaseManager>().localeString("dialogs","confirm");
			}		
		}
		if (string.IsNullOrEmpty(noBtnText)) {
			noBtnText = "取消";
			GameObject dbObj = GameObject.Find("Database");
			if (dbObj != null) {
				noBtnText = dbObj.GetComponent<DatabaseManager>().localeString("dialogs","cancel");
			}
		}		

		// show
		showCameraFilter();
		yesNoCancelDialogTransform.show(text, yesBtnText, noBtnText);
		
		// wait until user choose
		while (yesNoCancelDialogTransform.result == -1)
		{
			yield return null;
		}
		
		// Passes YesNoCancelDialog.yes (1), no (0) or cancel (2).
		result(yesNoCancelDialogTransform.result);
		
		// hide camera filter
		hideCameraFilter();
	}

	static void createYesNoCancelDialog()
	{
		yesNoCancelDialogTransform = Instantiate(Resources.Load<Transform>("UI/SystemDialog/YesNoCancelDialog")).GetComponent<YesNoCancelDialog>();
		yesNoCancelDialogTransform.initialize();
	}

	public static IEnumerator confirmDialog(string text, string btnText = "")
	{
		if (confirmDialogTransform == null)
		{
			createConfirmDialog();
		}

		//btnTextを初期化
		if (string.IsNullOrEmpty(btnText)) {
			btnText = "確認";
			GameObject dbObj = GameObject.Find("Database");
			if (dbObj != null) {
				btnText = dbObj.GetComponent<DatabaseManager>().localeString("dialogs","confirm");
			}		
		}

		showCameraFilter();
		// This dialog has no callback; the coroutine only waits for its result to change.
		confirmDialogTransform.show(text, btnText);

		while (confirmDialogTransform.result == -1)
		{
			yield return null;
		}

		hideCameraFilter();
	}

	static void createConfirmDialog()
	{
		confirmDialogTransform = Instantiate(Resources.Load<Transform>("UI/SystemDialog/ConfirmDialog")).GetComponent<ConfirmDialog>();
		confirmDialogTransform.initialize();
	}

	public static IEnumerator announceDialog(string text, string btnText = "")
	{
		// create a new one every time
		AnnounceDialog dlg = Instantiate(Resources.Load<Transform>("UI/SystemDialog/AnnounceDialog")).GetComponent<AnnounceDialog>();
		// Each call gets its own instance, which is destroyed once its show coroutine has
		// finished.
		dlg.initialize();

		//btnTextを初期化
		if (string.IsNullOrEmpty(btnText)) {
			btnText = "確認";
			GameObject dbObj = GameObject.Find("Database");
			if (dbObj != null) {
				// The default button label here uses the "hooray" key instead of "confirm".
				btnText = dbObj.GetComponent<DatabaseManager>().localeString("dialogs","hooray");
			}		
		}

		showCameraFilter();
		// Runs on the dialog's own MonoBehaviour and waits until it completes, so the filter stays
		// up for its full run.
		yield return dlg.StartCoroutine(dlg.show(text, btnText));
		hideCameraFilter();

		Destroy(dlg.gameObject);
	}

	// inputdialog
	public static IEnumerator inputDialog(string desc, string defaultText, TouchScreenKeyboardType keyBoardType, int maxLength, System.Action<string> result)
	{
		// create
		if (inputDialogTransform == null)
		{
			createInputDialog();
		}

		// show
		showCameraFilter();
		// maxLength is passed through unchanged; 0 or less hides the length counter.
		inputDialogTransform.show(desc, defaultText, keyBoardType, maxLength);
		
		// wait until user choose
		while (inputDialogTransform.result == -1)
		{
			yield return null;
		}
		
		// The callback gets only a string: the typed text on confirm, or defaultText on cancel.
		result(inputDialogTransform.content);
		
		// hide camera filter
		hideCameraFilter();
	}
	
	static void createInputDialog()
	{
		
		inputDialogTransform = Instantiate(Resources.Load<Transform>("UI/SystemDialog/InputDialog")).GetComponent<InputDialog>();
		inputDialogTransform.initialize();
	}

	// confirm spend soulgem dialog
	public static IEnumerator confirmSpendSoulgemDialog(string text, int soulgemCost, System.Action<int> res, string hint = "")
	{
		// create
		if (confirmSpendSoulgemDialogTransform == null)
		{
			createConfirmSpendSoulgemDialog();
		}
		
		// show
		showCameraFilter();
		// The answer reaches res from inside open; this method only wraps it with the filter.
		yield return confirmSpendSoulgemDialogTransform.StartCoroutine(confirmSpendSoulgemDialogTransform.open(text, soulgemCost, hint, res));
		
		// hide camera filter
		hideCameraFilter();
	}

	static void createConfirmSpendSoulgemDialog()
	{
		confirmSpendSoulgemDialogTransform = Instantiate(Resources.Load<Transform>("UI/SystemDialog/ConfirmSpendSoulgemDialog")).GetComponent<ConfirmSpendSoulgemDialog>();
		confirmSpendSoulgemDialogTransform.initialize();
	}

	// tribal level up
	public static IEnumerator tribalLevelUpDialog()
	{
		// create
		if (tribalLevelUpDialogTransform == null)
		{
			// Unlike the other dialogs, no camera filter is shown around this one; its open
			// coroutine is awaited directly.
			createTribalLevelUpDialog();
		}
		
		// open
		yield return tribalLevelUpDialogTransform.StartCoroutine(tribalLevelUpDialogTransform.open());
	}

	static void createTribalLevelUpDialog()
	{
		tribalLevelUpDialogTransform = Instantiate(Resources.Load<Transform>("UI/SystemDialog/TribeLevelUpDialog")).GetComponent<TribeLevelUpDialog>();
		tribalLevelUpDialogTransform.initialize();
	}

	// connecting
	public static void showConnectingSplash(float delay = 0.1f)
	{
		if (connectingTransform == null)
		{
			createConnectingSplash();
		}
		// delay is forwarded to the splash as is; the default is 0.1f.
		connectingTransform.show(delay);
	}

	public static void hideConnectingSplash()
	{
		// Requires a prior showConnectingSplash call, because the splash is only created there.
		connectingTransform.hide();
	}

	static void createConnectingSplash()
	{
		connectingTransform = Instantiate(Resources.Load<Transform>("UI/SystemDialog/ConnectingSplash")).GetComponent<ConnectingSplash>();
		connectingTransform.initialize();
	}

	// store level up dialog
	public static IEnumerator storeLevelUpDialog(string text, System.Action<int> result, string yesBtnText = "", string noBtnText = "")
	{
		// create
		if (storeLevelUpDialogTransform == null)
		{
			createStoreLevelUpDialog();
		}
		
		//yesBtnTextとnoBtnTextを初期化
		if (string.IsNullOrEmpty(yesBtnText)) {
			yesBtnText = "確認";
			GameObject dbObj = GameObject.Find("Database");
			if (dbObj != null) {
				yesBtnText = dbObj.GetComponent<DatabaseManager>().localeString("dialogs","confirm");
			}		
		}
		if (string.IsNullOrEmpty(noBtnText)) {
			noBtnText = "取消";
			GameObject dbObj = GameObject.Find("Database");
			if (dbObj != null) {
				noBtnText = dbObj.GetComponent<DatabaseManager>().localeString("dialogs","cancel");
			}		
		}		

		// show
		showCameraFilter();
		storeLevelUpDialogTransform.show(text, yesBtnText, noBtnText);

		// wait until user choose
		while (storeLevelUpDialogTransform.result == -1)
		{
			yield return null;
		}

		result(storeLevelUpDialogTransform.result);
		
		// hide camera filter
		hideCameraFilter();

	}
	static void createStoreLevelUpDialog()
	{
		storeLevelUpDialogTransform = Instantiate(Resources.Load<Transform>("UI/SystemDialog/StoreLevelUpDialog")).GetComponent<StoreLevelUpDialog>();
		storeLevelUpDialogTransform.initialize();
	}

	// check rank level dialog
	public static IEnumerator checkRankLevelDialog()
	{
		DatabaseManager db = DatabaseManager.getRuntime();
		// get current rank level
		int myTier = db.getTier(db.tribeInfo.rank);
		// -1 means no tier has been recorded yet, which is treated as a first time below.
		int latestTier = db.rankLevelLatestTier;

		System.DateTime today = DatabaseManager.today;
		// Today's date at the weekly reset hour.
		System.DateTime aDayAlignment = today.Date + new TimeSpan(db.weeklyResetHour, 0, 0);
		int nextDay;
		// Days until the next reset. On the reset day itself it is 0 before the reset hour and 7
		// after. Otherwise the result is a forward difference modulo 7, so with a reset day of
		// Sunday (0) on a Wednesday (3), (0-3+7)%7 = 4.
		if (aDayAlignment.DayOfWeek == db.weeklyResetDay) {
			if (DatabaseManager.today.Hour < db.weeklyResetHour) {
				nextDay = 0;
			} else {
				nextDay = 7;
			}
		} else {
			nextDay = (db.weeklyResetDay - aDayAlignment.DayOfWeek + 7) % 7;
		}
		// Milliseconds since Jan1st1970 of the next reset moment; it falls on weeklyResetDay,
		// whatever day that is.
		long nextSunday = (long) (aDayAlignment.AddDays(nextDay) - DatabaseManager.Jan1st1970).TotalMilliseconds;

		bool hasPermission = true;

		// No dialog while the main tutorial is unfinished or a mission tutorial is running.
		if (!db.missionCenter.isTutorialFinished()
		    || isAnyMissionTutorialExecuting()) {
			hasPermission = false;
		}
		if (db.tribeInfo.tribalLevel < db.pvpRankNewbieProtectionLVLimit) {
			// rank新規プロテクション期間中に時計を弄った可能性があるので、記録をリセットする
			hasPermission = false;
			// During newbie protection the tier and next reset time are re-recorded on every call.
			// Once protection ends, comparisons start from this baseline.
			db.rankLevelNextUpdateTime = nextSunday;
			db.rankLevelLatestTier = myTier;
			db.updateMemberData();
		}

		if (hasPermission) {
			// look for any change
			bool firstTime = (latestTier == -1 || DatabaseManager.now > db.rankLevelNextUpdateTime);
			bool forBetter = (myTier > latestTier);
			bool forWorse = (myTier < latestTier);

			// When the tier is unchanged within the same week, nothing is saved and no dialog
			// opens.
			if (firstTime || forBetter || forWorse) {
				if (firstTime) {
					// On a first time the old and new tiers passed to the dialog are equal.
					latestTier = myTier;
					db.rankLevelNextUpdateTime = nextSunday;
				}
				db.rankLevelLatestTier = myTier;
				db.updateMemberData();
				
				// Update takes precedence. A tier change at the weekly reset is shown as Update,
				// not LevelUp or LevelDown.
				RankLevelDialog.Type type = firstTime
				                          ? RankLevelDialog.Type.Update
				                          : (forBetter
				                             ? RankLevelDialog.Type.LevelUp
				                             : RankLevelDialog.Type.LevelDown);

				if (rankLevelDialogTransform == null)
				{
					createRankLevelDialog();
				}
				showCameraFilter();
				yield return rankLevelDialogTransform.StartCoroutine(rankLevelDialogTransform.open(type, latestTier, myTier));
				hideCameraFilter();
			}
		}
	}

	static bool isAnyMissionTutorialExecuting() {
		SLGgameManager dbSlg = SLGgameManager.getRuntime();
		// Each link in the chain is null-checked, so a missing tutor or mission counts as not
		// executing.
		return dbSlg.missionTutorialTutor != null
		    && dbSlg.missionTutorialTutor.missionFSM != null
		    && dbSlg.missionTutorialTutor.missionFSM.currentMission != null
		    && dbSlg.missionTutorialTutor.missionFSM.currentMission.isExecuting;
	}

	static void createRankLevelDialog()
	{
		rankLevelDialogTransform = Instantiate(Resources.Load<Transform>("UI/SystemDialog/RankLevelDialog")).GetComponent<RankLevelDialog>();
		rankLevelDialogTransform.initialize();
	}

	// expired hoc dialog
	public static IEnumerator hocExpiredDialog()
	{
		DatabaseManager db = DatabaseManager.getRuntime();
		
		//ホーク期限切れの値を用意しておく
		DinoDynamicInfoObject dinoInHoc = db.hocPlaceDino;
		// The expired flag is set and the slot cleared and saved before any dialog appears.
		// dinoInHoc keeps the old record for display.
		db.hocExpiredNotified = true;
		
		db.hocPlaceDino = null;
		db.updateMemberData();
		
		//ホーク期限切れの場合
		if (dinoInHoc != null) {
			
			//再読込
			DinoDynamicInfoObject newDino = null;
			SystemDialog.showConnectingSplash();
			// After reloading, the loop looks the dino up by id in tribeInfo.dinos. If it is not
			// found, the info dialog is skipped and only the renewal prompt follows.
			yield return db.StartCoroutine(DBCreadDinoInfoExt.readDinoInfo(db, dinoInHoc.id));
			SystemDialog.hideConnectingSplash();

			//再読込したデータがある。(正常な状態)
			for(int i = 0; i < db.tribeInfo.dinos.Count; i++) {
				if (db.tribeInfo.dinos[i].id == dinoInHoc.id) {
					newDino = db.tribeInfo.dinos[i];
					break;
				}
			}
			if (newDino != null) {			
				//ダイアログ表示
				HocDinoInfoDialog hocDinoInfoDialog = HocDinoInfoDialog.getRunTime();
				// Parenting to the window center and zeroing localPosition centers the dialog. Its
				// z is then forced to -8.6, 0.1 below the filter's default of -8.5.
				hocDinoInfoDialog.transform.SetParent(WindowManager.getRuntime().center);
				hocDinoInfoDialog.show();
				
				//ダイアログ位置調整を行う。
				hocDinoInfoDialog.transform.localPosition = Vector3.zero;
				Vector3 pos = hocDinoInfoDialog.transform.position;
				pos.z = -8.6f;
				hocDinoInfoDialog.transform.position = pos;
				//ダイアログのボタンさげておく
				hocDinoInfoDialog.btnLeft.hide ();
				hocDinoInfoDialog.btnRight.hide ();
				hocDinoInfoDialog.btnCenter.show();
				//メッセージ差し替え
				hocDinoInfoDialog.remainMessageText.setText(db.localeString("dialogs","hoc","expired"));
				hocDinoInfoDialog.remainNumText.GetComponent<UIComponent>().hide();

				//置いているディノをInitaliaze(必要かどうかはわからないが、念のため。通常問題ないはず)
				hocDinoInfoDialog.setCurrentDinoInfo(dinoInHoc);
				
				//ダイアログオープン
				SystemDialog.showCameraFilter();
				// The dialog opens with the pre-reload data, and animateDinoInfo then moves it to
				// the reloaded values.
				yield return db.StartCoroutine(hocDinoInfoDialog.openWithAnimation());
				
				//一瞬間待つ
				yield return new WaitForSeconds(0.1f);
				
				//ダイアログの値変更とアニメーション
				yield return db.StartCoroutine(hocDinoInfoDialog.animateDinoInfo(newDino));
				
				//ボタン待ち
				hocDinoInfoDialog.btnCenterTrigger.reset();
				yield return db.StartCoroutine(hocDinoInfoDialog.btnCenterTrigger.wait());
				
				//入れ替えアニメーション
				yield return db.StartCoroutine(hocDinoInfoDialog.animateChangeDino(null, 3.0f));
				
				//ダイアログクローズ
				yield return db.StartCoroutine(hocDinoInfoDialog.hideWithAnimation());
				
				SystemDialog.hideCameraFilter();
			}
		}
		
		
		
		// This renewal prompt is shown whether or not a dino was in the slot.
		string message = db.localeString("dialogs","hoc","expired") + "<p>" + db.localeString("dialogs","hoc","renewal");
		
		int result = -1;
		
		// show
		SystemDialog.showCameraFilter();
		// The result is captured through the lambda, and the buttons use the goToBuy and nextTime
		// labels.
		yield return db.StartCoroutine(SystemDialog.yesNoDialog(message
		                                                        , (r) => result = r
		                                                        , db.localeString("dialogs","goToBuy")
		                                                        , db.localeString("dialogs","nextTime")
		                                                        ));
		
		// hide camera filter
		SystemDialog.hideCameraFilter();

		// Only a yes answer opens the store at the hoc entry; any other answer ends here.
		if (result == YesNoDialog.yes) {
			WindowManager.getRuntime().open("storeDialogs", new System.Object[] { StoreDialogs.StoreDialogEntry.hocStore});
		}

	}

	// text info dialog start
	public static IEnumerator textInfoDialog(string message)
	{
		// create
		if (textInfoDialogTransform == null)
		{
			createTextInfoDialog();
		}
		
		// show
		showCameraFilter();

		// Places the dialog 0.01 lower in z than the filter.
		textInfoDialogTransform.transform.position = cameraFilter.transform.position + new Vector3(0f, 0f, -0.01f);
		
		textInfoDialogTransform.open(true, message);
		
		// TextInfoDialog has no result field, so the wait ends when its close handler hides it.
		while (!textInfoDialogTransform.isHiding())
		{
			yield return null;
		}
		
		// hide camera filter
		hideCameraFilter();
	}

	static void createTextInfoDialog()
	{
		textInfoDialogTransform = Instantiate(Resources.Load<Transform>("UI/SystemDialog/TextInfoDialog")).GetComponent<TextInfoDialog>();
		textInfoDialogTransform.initialize();
	}

	// bind account dialog start
	public static IEnumerator bindAccountDialog(bool isTitlePage ,System.Action<int> result ,string gcdName = "" ,string gcdLevel = "", string flName = "", string flLevel = "")
	{
		// create
		if (bindAccountDialogTransform == null)
		{
			createBindAccountDialog();
		}

		showCameraFilter();

		// The name and level strings default to empty when the caller omits them.
		bindAccountDialogTransform.show(isTitlePage, gcdName, gcdLevel, flName, flLevel);

		while (bindAccountDialogTransform.result == -1)
		{
			yield return null;
		}
		
		// Passes BindAccountDialog's result after it leaves -1; its meanings are defined by that
		// class.
		result(bindAccountDialogTransform.result);
		
		// hide camera filter
		hideCameraFilter();
	}
	
	static void createBindAccountDialog()
	{
		bindAccountDialogTransform = Instantiate(Resources.Load<Transform>("UI/SystemDialog/BindAccountDialog")).GetComponent<BindAccountDialog>();
		bindAccountDialogTransform.initialize();
	}
}
