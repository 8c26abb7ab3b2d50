using System.Collections;
using UnityEngine;

/// <summary>
/// The village scene's root, on "Managers": it builds the player's village from the tribe data
/// (TribeCreator with the SLG option), adds the managers that run it (SLGHouseManager,
/// SLGpeopleManager, SLGtribalManager) and the event bar, once the last battle's result is applied, then lets the camera fade in on the village. It also holds
/// the tutor of the mission tutorials.
/// </summary>
public class SLGgameManager : MonoBehaviour
{
	public MissionTutorialTutor missionTutorialTutor;
	/// <summary>The first-play tutorial's tutor while the tutorial has not ended.</summary>
	public TutorialTutor tutorialTutor;
	public TribalManager tribalManager;
	/// <summary>On once the village and its managers are in place.</summary>
	public bool isReady { get; private set; }

	public static SLGgameManager getRuntime ()
	{
		GameObject managers = GameObject.Find ("Managers");
		return managers == null ? null : managers.GetComponent<SLGgameManager> ();
	}

	IEnumerator Start ()
	{
		DatabaseManager dbManager = DatabaseManager.getRuntime ();
		WindowManager windowManager = WindowManager.getRuntime ();
		// Back from a battle, its result reaches the tribe before the village is built from it.
		if (dbManager.combatResult != null)
			dbManager.handleCombatResult ();

		TribeCreator creator = gameObject.AddComponent<TribeCreator> ();
		yield return StartCoroutine (creator.create (dbManager.tribeInfo, dbManager.guildSummary, TribeCreator.InstantiateOption.SLG, dbManager.tribeInfo.photoID_Background, x => tribalManager = x));

		// SLGHouseManager finds SLGpeopleManager on this object, and SLGtribalManager finds both.
		SLGHouseManager slgHouseManager = gameObject.AddComponent<SLGHouseManager> ();
		SLGpeopleManager slgPeopleManager = gameObject.AddComponent<SLGpeopleManager> ();
		SLGtribalManager slgTribalManager = gameObject.AddComponent<SLGtribalManager> ();
		slgHouseManager.initialize (tribalManager);
		slgPeopleManager.initialize (tribalManager);
		slgTribalManager.initialize (tribalManager);
		// The dialog groups find the tribal, house and zoo managers on "Managers" as they initialize.
		if (windowManager != null)
			windowManager.initialize ();

		// The event bar follows the camera at the screen's top right and points at what waits.
		if (windowManager != null && windowManager.naviBars != null && windowManager.naviBars.eventNaviBar != null) {
			EventNaviBar eventNaviBar = windowManager.naviBars.eventNaviBar;
			eventNaviBar.transform.SetParent (windowManager.topRight, false);
			eventNaviBar.initialize (tribalManager);
		}
		// The menu bar (menu, missions, store) stays at the screen's bottom right.
		if (windowManager != null && windowManager.naviBars != null && windowManager.naviBars.menuNaviBar != null) {
			MenuNaviBar menuNaviBar = windowManager.naviBars.menuNaviBar;
			menuNaviBar.transform.SetParent (windowManager.bottomRight, false);
			menuNaviBar.initialize ();
			menuNaviBar.show ();
		}
		// The mission guide bar stays at the screen's bottom left, the position bar at its bottom.
		if (windowManager != null && windowManager.naviBars != null && windowManager.naviBars.missionGuideBar != null) {
			windowManager.naviBars.missionGuideBar.transform.SetParent (windowManager.bottomLeft, false);
			windowManager.naviBars.positionNaviBar.transform.SetParent (windowManager.bottom, false);
			windowManager.naviBars.missionGuideBar.show ();
			windowManager.naviBars.positionNaviBar.show ();
		}
		// The combat bar (combat, battle log, ranking) sits above the menu bar at the screen's right side.
		if (windowManager != null && windowManager.naviBars != null && windowManager.naviBars.slgSliderPanel != null) {
			SLGSliderPanel sliderPanel = windowManager.naviBars.slgSliderPanel;
			sliderPanel.transform.SetParent (windowManager.bottomRight, false);
			sliderPanel.combatNaviBar.initialize ("Tribal");
			sliderPanel.show ();
		}
		if (windowManager != null && windowManager.houseDialogs != null && windowManager.houseDialogs.houseNaviBar != null) {
			HouseNaviBar houseNaviBar = windowManager.houseDialogs.houseNaviBar;
			houseNaviBar.initialize (tribalManager, windowManager);
			// Its buttons stay at the screen's sides, over the house dialogs (z -5) and their filter.
			foreach (UIScreenButton button in new UIScreenButton[] { houseNaviBar.leftBtn, houseNaviBar.rightBtn }) {
				Vector3 p = button.transform.position;
				button.transform.position = new Vector3 (p.x, p.y, -7f);
				button.transform.SetParent (p.x < 0f ? windowManager.left : windowManager.right, true);
			}
		}
		// The mission tutorials follow the first-play tutorial; the mission settings are read by now.
		missionTutorialTutor = gameObject.AddComponent<MissionTutorialTutor> ();
		missionTutorialTutor.initialize ();
		// Newcomers ride in on the Maiasaura once the first-play tutorial is over (it brings its own).
		if (dbManager.missionCenter.isTutorialFinished ())
			slgPeopleManager.resumeMoveInPeople ();
		isReady = true;

		// The camera pans along the village, from the gate to the last building.
		CameraControl cameraCtrl = CameraControl.getRuntime ();
		Rect village = tribalManager.tribalBoundary;
		float halfScreen = CameraControl.screenBoundary.width / 2f;
		// Past the houses lies the entrance: the stop sign, where newcomers wait to be dragged in, and the guild sign.
		float left = village.xMin;
		foreach (MonoBehaviour sign in new MonoBehaviour[] { tribalManager.houseManager.stopSign, tribalManager.houseManager.guildSign }) {
			if (sign != null)
				left = Mathf.Min (left, sign.transform.position.x - HouseManager.landWidth);
		}
		cameraCtrl.mouseBoundary = Rect.MinMaxRect (Mathf.Min (0f, left + halfScreen), 0f, Mathf.Max (0f, village.xMax - halfScreen), 0f);
		cameraCtrl.StartCoroutine (cameraCtrl.fadeIn ());
		// Back in the village (at the start, after a rank battle) the rank level dialog reports a
		// tier changed since it last reported, or the tier anew once a week.
		StartCoroutine (SystemDialog.checkRankLevelDialog ());
		// A tribe that has not ended the first-play tutorial goes on with it at its saved stage.
		tutorialTutor = TutorialTutor.resume ();

		// Raids on the tribe left ghost fires: the defence reports among the mails name the raids, whose logs hold the fires' places.
		if (dbManager.mailbox.defenceReports.Count > 0) {
			yield return dbManager.StartCoroutine (dbManager.readPvpLogList ());
			slgTribalManager.createGhostFire ();
		}
	}
}
