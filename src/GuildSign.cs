/*
 * Village sign that sways in a simulated wind and shows a hint about the player's guild status. On
 * tap it warns about the level requirement, opens the guild menu, or loads the guild scene. Run
 * initialize first: Update and openGuild use the managers and the animator hash it stores.
 * Entering the guild scene reads all guild data behind a connecting splash and stamps
 * GuildSceneManager.lastReadGuildTime. It then waits for the music to stop, image loading to stop
 * and queued commands to finish before switching scenes.
 */
using UnityEngine;
using System.Collections;

public class GuildSign : MonoBehaviour
{
	// parameters
	[Header("---- Component Handlers ---------------------------")]
	public Animator anim;
	public Transform speedHandle;
	public TextMeshEx hint;
	int speedHash;
	
	[Header("---- Wind Sign Parameters -------------------------")]
	public float minTransitTime;
	public float maxTransitTIme;
	
	
	// variables
	DatabaseManager dbManager;
	CameraControl cameraCtrl;
	WindowManager windowManager;
	
	float timer;
	int quarter;
	
	//*****************************************
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		cameraCtrl = CameraControl.getRuntime();
		windowManager = WindowManager.getRuntime();
		
		GetComponent<HouseBumper>().initialize(transform);
		
		speedHash = Animator.StringToHash("speed");
		
		UIEventListener uievent = GetComponent<UIEventListener>();
		uievent.OnTapDelegateList += openGuild;
		uievent.OnPressEndDelegateList += openGuild;
	}
	//*****************************************
	
	//*****************************************
	void Update()
	{
		if (speedHash < 0) {
			return;
		}

		// The hint is rebuilt every frame, so it follows level and guild changes without any
		// event.
		if (dbManager.guildSummary == null || dbManager.guildSummary.id < 0) {
			if (dbManager.tribeInfo.tribalLevel < dbManager.allowAddBandLevel) {
				hint.setText(string.Format(dbManager.localeString("dialogs", "guildSign", "underLevel"), dbManager.allowAddBandLevel));
			} else {
				hint.setText(dbManager.localeString("dialogs", "guildSign", "noBandHint"));
			}
		} else {
			hint.setText(dbManager.guildSummary.initials);
		}

		timer -= Time.deltaTime;
		if (timer < 0) {
			// quarter cycles through 0 to 3. Targets stay positive in 0 and 1 and are negated in 2
			// and 3, so the sign swings two transits each way. For example, quarter 2 with a roll
			// of 0.9 targets -0.9.
			float targetOffset = Random.Range(0.8f, 1f);
			if (quarter > 1) {
				targetOffset *= -1;
			}
			quarter = (quarter + 1) % 4;
			
			// One random duration sets both the next wait and the length of the move, so each move
			// ends as the next one starts.
			timer = Random.Range(minTransitTime, maxTransitTIme);
			
			StartCoroutine(AnimationManager.smoothMove(speedHandle, new Vector3(targetOffset, 1, 0f), Vector3.one, timer, 0.5f));
		}
		
		// Animator speed follows the handle's smoothed x position.
		anim.SetFloat(speedHash, speedHandle.localPosition.x);
	}
	//*****************************************
	
	//*****************************************
	public void openGuild(GameObject go)
	{
		// Taps do nothing until the tutorial is finished.
		if (!dbManager.missionCenter.isTutorialFinished()) { return; }
		if (dbManager.guildSummary == null || dbManager.guildSummary.id < 0) {
			if (dbManager.tribeInfo.tribalLevel < dbManager.allowAddBandLevel) {
				StartCoroutine(SystemDialog.confirmDialog(string.Format(dbManager.localeString("dialogs", "guildSign", "underLevelWarning"), dbManager.allowAddBandLevel)));
			} else {
				windowManager.open("menuDialogs", MenuDialogs.MenuDialogEntry.guild);
			}
		}
		else {
			// Stopping before starting restarts the sequence by name, so rapid taps do not run
			// several loads at once.
			StopCoroutine("openGuildSceneAnim");
			StartCoroutine("openGuildSceneAnim");
		}
	}

	IEnumerator openGuildSceneAnim()
	{
		SystemDialog.showConnectingSplash();
		// Unlike fetchGuildStatus, this reads the unreceived gifts every time and reads the detail
		// before the summary.
		yield return StartCoroutine(dbManager.readGuildDetail());
		yield return StartCoroutine(dbManager.readGuildSummary());
		yield return StartCoroutine(dbManager.readGuildCandidates());
		yield return StartCoroutine(dbManager.readAltarDevoteRecord());
		yield return StartCoroutine(dbManager.readNeverReceiveDevoteGifts());

		GuildSceneManager.lastReadGuildTime = DatabaseManager.now;

		SystemDialog.hideConnectingSplash();
		//---------------------------------------

		yield return StartCoroutine(changeSenceFlowControl("Guild"));
	}
	
	IEnumerator changeSenceFlowControl(string senceName)
	{
		GameObject connectingSplash = GameObject.Find("CameraPivot/UIAnchors/Center/ConnectingSplash");
		TextMeshEx connectingText = null;
		
		if (connectingSplash != null) {
			connectingSplash.SetActive(true);
			connectingText = connectingSplash.GetComponentInChildren<TextMeshEx>();
			connectingText.setText("");
		}
		if (connectingText != null) {
			connectingText.setText("Waiting BGM fade out ...");
		}
		if (dbManager.gameSettings.bgm) {
			cameraCtrl.GetComponent<BGMspeaker>().stop();
		}
		
		if (connectingText != null) {
			connectingText.setText("Waiting  Image Loading ...");
		}	
		dbManager.socialHub.stopFBImageLoader();
		
		
		if (connectingText != null) {
			connectingText.setText("Waiting Command ...");
		}
		System.Action<string> callback = (callBackString) => {
			if (connectingText != null) {
				connectingText.setText("Waiting Command " + callBackString + " ...");
			}
		};
		// Waits one frame at a time while the queue reports a waiting command; the callback puts
		// that command into the splash text.
		while (dbManager.commandQueue.firstWaitingCommand(callback) != null) {
			yield return null;
		}
		if (connectingText != null) {
			connectingText.setText("Waiting ...");
		}
		// Asset bundle loads are stopped just before the scene change.
		AssetBundles.AssetBundleManager.StopAllLoadingAssetBundle();
		LoadingScreen.loadNextScene(senceName);
	}
	//*****************************************
}
