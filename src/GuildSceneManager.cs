/*
 * Runs the guild scene from entry to exit. Start sets up the camera, windows and animations,
 * applies any pending combat result and launches the update coroutine. That coroutine plays music,
 * builds the background, fetches guild data, fades in and applies a pending tribal level-up. It
 * then waits for the exit trigger, fades out, force-refreshes guild data and loads the SLG scene.
 * The static lastReadGuildTime is also set by GuildSign, so data read just before entering is not
 * fetched again within the timeout.
 */
using UnityEngine;
using System.Collections;

public class GuildSceneManager : MonoBehaviour
{
	public static GuildSceneManager getRuntime()
	{
		// The manager is cached after the first successful lookup; this returns null while no
		// Managers object exists.
		if (currentRuntime == null)	{ // lazy initialization
			var managers = GameObject.Find("Managers");
			if (managers != null) {
				currentRuntime = managers.GetComponent<GuildSceneManager>();
			}
		}
		return currentRuntime;
	}
	private static GuildSceneManager currentRuntime;

	// component handlers
	DatabaseManager dbManager;
	WindowManager windowManager;
	AnimationManager animManager;
	public CameraControl cameraCtrl { get; set; }

	[Header("---- Component Handlers ---------------------------")]
	private Background background;

	// signals triggered by outside scripts
	public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();
	
	[Header("---- Guild Scene Parameters -----------------------")]
	public Rect boundary;

	public const long guildDataTimeout = 60000L;

	/// <summary>
	/// Static, so it keeps its value across scene loads. fetchGuildStatus and GuildSign both stamp
	/// it after a full read.
	/// </summary>
	public static long lastReadGuildTime = -1L;

	//*****************************************
	void Start()
	{
		dbManager = DatabaseManager.getRuntime();
		animManager = GameObject.Find("AnimationLayer").GetComponent<AnimationManager>();

		cameraCtrl = CameraControl.getRuntime();
		cameraCtrl.initialize();
		cameraCtrl.resetFaderToBlack();
		cameraCtrl.mouseBoundary = boundary;

		windowManager = WindowManager.getRuntime();
		windowManager.initialize();

		animManager.initialize();

		if (dbManager.combatResult != null) {
			dbManager.handleCombatResult();
		}

		Resources.UnloadUnusedAssets();

		StartCoroutine(update());
	}
	//*****************************************
	
	//*****************************************
	IEnumerator update()
	{
		var bgm = cameraCtrl.GetComponent<BGMspeaker>();
		bgm.initialize();
		bgm.play(new []{"bg_village_v1.0", "bg_pvedrama_v1.0", "bg_village_v1.1"}, BGMspeaker.BGMplayMode.shuffle);

		var bg = Instantiate(Resources.Load<GameObject>("Background/Background_06"),
			new Vector3(0f, 3.5f, 10f), Quaternion.identity);
		background = bg.GetComponent<Background>();
		// The background range extends one screen width past each side of the camera boundary.
		background.initialize(false, boundary.xMin - CameraControl.screenBoundary.width,
			boundary.xMax + CameraControl.screenBoundary.width);
		
		yield return StartCoroutine(fetchGuildStatus());
		yield return null;

		cameraCtrl.moveTo(new Vector2(-1.25f, 2f), true);
		yield return null;
		yield return StartCoroutine(cameraCtrl.fadeIn());

		yield return StartCoroutine(levelup());

		// Polls once per frame until leave(), or any holder of exit, turns the trigger on.
		while (true) {
			if (exit.isOn()) {
				break;
			}
			yield return null;
		}

		if (dbManager.gameSettings.bgm) {
			cameraCtrl.GetComponent<BGMspeaker>().stop();
		}

		yield return StartCoroutine(cameraCtrl.fadeOut());

		dbManager.pvpSetInfoObject = null;

		// A forced read ignores the timeout, so guild data is re-read on the way out.
		yield return StartCoroutine(fetchGuildStatus(true));
		LoadingScreen.loadNextScene("SLG");
	}
	//*****************************************

	public IEnumerator fetchGuildStatus(bool force = false)
	{
		// A negative id is the same no-guild test GuildSign uses; it skips every read.
		if (dbManager.guildSummary.id < 0) {
			yield break;
		}

		if  (force || DatabaseManager.now - lastReadGuildTime > guildDataTimeout) {
			SystemDialog.showConnectingSplash();
			yield return StartCoroutine(dbManager.readGuildSummary());
			yield return StartCoroutine(dbManager.readGuildDetail());
			yield return StartCoroutine(dbManager.readGuildCandidates());
			yield return StartCoroutine(dbManager.readAltarDevoteRecord());
			// Unreceived gifts are read only while that list has not been loaded.
			if (dbManager.guildReceiveRewardList == null) {
				yield return StartCoroutine(dbManager.readNeverReceiveDevoteGifts());
			}

			lastReadGuildTime = DatabaseManager.now;
			SystemDialog.hideConnectingSplash();
		}
	}

	public void leave()
	{
		exit.turnOn();
	}

	IEnumerator levelup()
	{
		// The limit is indexed by the next level. A limit of zero or below stops here, as does
		// experience below the limit.
		int curExpLimit = dbManager.expLimit[dbManager.tribeInfo.tribalLevel + 1];
		
		if (dbManager.tribeInfo.tribalExp < curExpLimit || curExpLimit <= 0) {
			yield break;
		}
		
		yield return StartCoroutine(dbManager.upTribalLv());
		// The limit is read again before the level increments, so it equals curExpLimit. For
		// example, 130 experience against a limit of 100 leaves 30.
		dbManager.tribeInfo.tribalExp -= dbManager.expLimit[dbManager.tribeInfo.tribalLevel + 1];
		dbManager.tribeInfo.tribalLevel++;
		
		dbManager.missionCenter.updateMissionProgress();
		
		GameObject.Find("StatusBar").GetComponent<StatusBar>().expBar.setHPimmed(0.0f);
		
		// Band points are set to 3, not added to.
		dbManager.tribeInfo.bandPoint = 3;
		
		yield return StartCoroutine(SystemDialog.tribalLevelUpDialog());

		dbManager.shop.refreshValidEventInfo();
	}
}
