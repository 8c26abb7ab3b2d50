using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the nation war scene: the map of battle points, the situation bar with each nation's
/// standing and the navigation bar. The scores are read on entry, on the refresh button and again
/// every refreshInterval seconds while the scene is open; leave() returns to the village.
/// </summary>
public class NationWarSceneManager : MonoBehaviour
{
	/// <summary>
	/// Cached after the first find on the "Managers" object; looked up again while there is none.
	/// </summary>
	public static NationWarSceneManager getRuntime()
	{
		if (currentRuntime == null) {
			var managers = GameObject.Find("Managers");
			if (managers != null) {
				currentRuntime = managers.GetComponent<NationWarSceneManager>();
			}
		}
		return currentRuntime;
	}
	private static NationWarSceneManager currentRuntime;

	DatabaseManager dbManager;
	WindowManager windowManager;
	public CameraControl cameraCtrl { get; set; }

	[Header("---- Component Handlers ---------------------------")]
	public NationWarMap nationWarMap;
	public NationWarNaviBar nationWarNaviBar;
	public NationWarBattleSituationBar situationBar;

	public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();

	[Header("---- Nation War Scene Parameters ------------------")]
	public Rect boundary;
	/// <summary>Seconds between automatic re-reads of the scores.</summary>
	public float refreshInterval = 60f;
	float refreshTimer;
	bool refreshing;

	void Start()
	{
		dbManager = DatabaseManager.getRuntime();

		cameraCtrl = CameraControl.getRuntime();
		cameraCtrl.initialize();
		cameraCtrl.resetFaderToBlack();
		cameraCtrl.mouseBoundary = boundary;
		// The camera comes from the village's last view: it is set on the map's row of points
		// before the dialogs (the opponent screen) are pinned to the screen's corners.
		cameraCtrl.moveTo(new Vector2(0f, 0.5f), true);

		windowManager = WindowManager.getRuntime();
		windowManager.initialize();

		nationWarMap.initialize();
		situationBar.initialize();
		nationWarNaviBar.initialize(windowManager);

		// A war fight comes back here: its result is applied once, as the guild scene does.
		if (dbManager.combatResult != null) {
			dbManager.handleCombatResult();
		}

		StartCoroutine(update());
	}

	IEnumerator update()
	{
		// The scores are read while the screen is still black.
		SystemDialog.showConnectingSplash();
		yield return StartCoroutine(dbManager.readNationWarStatus());
		SystemDialog.hideConnectingSplash();
		updateInfo();
		situationBar.show();
		nationWarNaviBar.show();

		yield return null;
		yield return StartCoroutine(cameraCtrl.fadeIn());

		refreshTimer = refreshInterval;
		while (!exit.isOn()) {
			// The automatic refresh waits while a dialog is open, so the map does not change under it.
			refreshTimer -= Time.deltaTime;
			if (refreshTimer <= 0f && !windowManager.isShowing()) {
				yield return StartCoroutine(refreshAnim(false));
			}
			yield return null;
		}

		yield return StartCoroutine(cameraCtrl.fadeOut());
		LoadingScreen.loadNextScene("SLG");
	}

	/// <summary>Shows the last scores read on the map and the situation bar.</summary>
	public void updateInfo()
	{
		nationWarMap.updateInfo();
		situationBar.updateInfo();
	}

	/// <summary>The situation bar's refresh button: re-reads the scores now.</summary>
	public void refresh()
	{
		if (!refreshing) {
			StartCoroutine(refreshAnim(true));
		}
	}

	IEnumerator refreshAnim(bool showSplash)
	{
		refreshing = true;
		if (showSplash) {
			SystemDialog.showConnectingSplash(0.1f);
		}
		yield return StartCoroutine(dbManager.readNationWarStatus());
		if (showSplash) {
			SystemDialog.hideConnectingSplash();
		}
		updateInfo();
		refreshTimer = refreshInterval;
		refreshing = false;
	}

	public void leave()
	{
		exit.turnOn();
	}
}
