/*
 * Runs the in-game tutorial as one chain of coroutines. resume() builds the tutor from a prefab,
 * initialize() caches the runtime managers and wires the touch blockers, and start() runs every
 * stage sequence from the saved stage onward, advancing the mission center's progress after each
 * one. Each sequence steers the player by moving a touch-swallowing blocker in front of the
 * camera, lifting chosen objects to a fixed depth over a dimming filter, and placing pointer and
 * instruction sprites. It then polls every frame until the expected tap, dialog state or game
 * change appears. Highlighted objects keep their original positions in highlightNotes until
 * unHighlight restores them, so each highlight needs a matching unHighlight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class TutorialTutor : MonoBehaviour {
	/// <summary>
	/// Singletons and scene managers cached once by initialize(); every sequence reads them from
	/// these fields.
	/// </summary>
	private CameraControl cameraCtrl;
	private DatabaseManager dbManager;
	private MissionCenter missionCenter;
	private WindowManager windowManager;
	/// <summary>
	/// Taken from the "Managers" object only when that object exists, so these stay null in a scene
	/// without it; start() pauses the SLG managers only when they were found.
	/// </summary>
	private TribalManager tribalManager;
    private SLGtribalManager slgTribalManager;
    private SLGpeopleManager slgPeopleManager;
	/// <summary>
	/// Either a new player created as a child of the tutor, or the one the cave scene already
	/// holds; initialize() picks which by looking for the cave scene object.
	/// </summary>
	private CutscenePlayer cutscenePlayer;

	/// <summary>
	/// Swallows touches while it sits in front of the camera (enableBlocker) and is parked at z 40
	/// by disableBlocker; it is moved rather than deactivated.
	/// </summary>
	public Transform blocker;
	/// <summary>
	/// Follows the camera's top anchor and is switched on and off together with the status bar, so
	/// the bar can be shown without being usable.
	/// </summary>
	public Transform statusBlocker;
	/// <summary>
	/// Pointer and panel sprites are hidden by moving them to z 100 in hideItems and shown again by
	/// giving them a position, so each step sets a position before it needs the sprite.
	/// </summary>
	public Transform clickPointer;
	public Transform stillPointer;
	public Transform dragPointerA;
	public Transform dragPointerB;
	public Transform dragPointerC;
	public Transform dragPointerD;
	public Transform dragPointerE;
	public Transform instructionPanel;
	public TextMeshEx instructionText;
	/// <summary>
	/// Full-width bubble used by showTalkBubble near the bottom of the camera view; the small one
	/// is placed by its caller.
	/// </summary>
	public CutsceneTalkBubble talkBubble;
	public CutsceneTalkBubble talkBubble_small;
	/// <summary>
	/// Re-parented to the camera's bottom-right anchor in initialize and wired to turnOnAcceptFlag,
	/// so pressing it sets acceptTutorialMission.
	/// </summary>
	public UIScreenButton eventBtn;

	/// <summary>
	/// Set by the event button and by taps on the first tower while buildArrowTowerSequence waits
	/// on it; that sequence resets it just before waiting, so an earlier press cannot end the wait
	/// at once.
	/// </summary>
	public CoroutineUtility.Trigger acceptTutorialMission = new CoroutineUtility.Trigger();

	/// <summary>
	/// Original world position of each highlighted transform, keyed by the transform; an entry
	/// exists only between highlight and unHighlight, so one transform is never stored twice.
	/// </summary>
	private Dictionary<Transform, Vector3> highlightNotes = new Dictionary<Transform, Vector3>();
	
	/// <summary>
	/// Creates the tutor and goes on with the tutorial at its saved stage, in the village or the cave;
	/// null once the tutorial has ended.
	/// </summary>
	public static TutorialTutor resume() {
		// No tutor object is created once the mission center reports the tutorial finished, and
		// callers get null.
		if( DatabaseManager.getRuntime().missionCenter.isTutorialFinished() )
			return null;
		TutorialTutor tutor = Instantiate (Resources.Load<Transform> ("PvE/Tutorial/TutorialTutor")).GetComponent<TutorialTutor> ();
		// initialize() has to run before start(): the sequences use the cached managers, the
		// cutscene player and the wired blockers.
		tutor.initialize ();
		tutor.StartCoroutine (tutor.start ());
		return tutor;
	}

	public void initialize() {
		this.cameraCtrl = CameraControl.getRuntime();
		this.dbManager = DatabaseManager.getRuntime();
		this.missionCenter = this.dbManager.missionCenter;
		this.windowManager = WindowManager.getRuntime();

		// The tribal and SLG managers are looked up by the object name "Managers"; if it is
		// missing, all three fields stay null.
		GameObject managerObject = GameObject.Find ("Managers");
		if( managerObject != null )
		{
			this.tribalManager = managerObject.GetComponent<TribalManager>();
			this.slgTribalManager = managerObject.GetComponent<SLGtribalManager>();
			this.slgPeopleManager = managerObject.GetComponent<SLGpeopleManager>();
		}

		// Outside the cave scene a cutscene player is loaded from Resources and parented to the
		// tutor, so it goes away with it. Inside the cave scene the existing
		// "CutscenePlayer(Clone)" under the scene object is reused instead.
		if (GameObject.Find ("PvEcaveScene") == null) {
			this.cutscenePlayer = Instantiate (Resources.Load<Transform> ("PvE/CutscenePlayer"), this.transform.position, Quaternion.identity).GetComponent<CutscenePlayer> ();
			this.cutscenePlayer.transform.parent = this.transform;
			this.cutscenePlayer.initialize (this.windowManager);
		} else
			this.cutscenePlayer = GameObject.Find ("PvEcaveScene/CutscenePlayer(Clone)").GetComponent<CutscenePlayer>();

		// Both bubbles start hidden; showTalkBubble and showTalkBubbleSmall show them only while a
		// line is on screen.
		this.talkBubble.initialize (null);
		this.talkBubble.hide ();
		this.talkBubble_small.initialize (null);
		this.talkBubble_small.hide ();

		// The button sits 0.45 in from the camera's bottom-right corner. It is pointed at this
		// transform with the method name turnOnAcceptFlag, and it stays hidden until
		// buildArrowTowerSequence shows it.
		this.eventBtn.transform.parent = this.cameraCtrl.bottomRight;
		this.eventBtn.transform.localPosition = new Vector3 (-0.45f, 0.45f, 0f);
		this.eventBtn.target = this.transform;
		this.eventBtn.methodName = "turnOnAcceptFlag";
		this.eventBtn.hide ();

		// Parented to the camera's top anchor at z -1 so it stays over the status bar while the
		// camera moves.
		this.statusBlocker.parent = this.cameraCtrl.top;
		this.statusBlocker.localPosition = new Vector3(0f, -0.3f, -1f);

		// Adding UIEventListener's block handlers to every touch, press, drag, tap and deep-press
		// list makes any touch that lands on the blocker go no further.
		UIEventListener uie = this.blocker.GetComponent<UIEventListener> ();
		uie.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		uie.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		uie.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		uie.OnTapDelegateList += UIEventListener.blockTapEvent;
		uie.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
		uie.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;

		// The status blocker gets the same six block handlers, so the status bar shown during the
		// tutorial cannot be pressed.
		uie = this.statusBlocker.GetComponent<UIEventListener> ();
		uie.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		uie.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		uie.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		uie.OnTapDelegateList += UIEventListener.blockTapEvent;
		uie.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
		uie.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;

		// The tutor starts with the main blocker parked away; sequences call enableBlocker when
		// they need it.
		this.disableBlocker ();
	}

	/// <summary>
	/// Showing the bar also activates its blocker, so the two always appear together.
	/// </summary>
	private void showStatusBar() {
		this.windowManager.statusBar.show ();
		this.statusBlocker.gameObject.SetActive (true);
	}

	private void hideStatusBar() {
		this.windowManager.statusBar.hide ();
		this.statusBlocker.gameObject.SetActive (false);
	}

	/// <summary>
	/// Target of eventBtn's method name set in initialize(); it only sets the shared trigger.
	/// </summary>
	public void turnOnAcceptFlag() {
		this.acceptTutorialMission.turnOn ();
	}
	
	/// <summary>
	/// Pauses new villagers and tribal events and hides NPCs first, so the scripted scene is not
	/// disturbed while stages run.
	/// </summary>
	public IEnumerator start() {
		if( this.slgPeopleManager != null )
		{
			this.slgPeopleManager.pauseMoveInPeople();
			this.slgPeopleManager.pauseSpawnPeople();
		}
		if( this.slgTribalManager != null )
		{
			this.slgTribalManager.pauseTribalEvent();
			this.slgTribalManager.hideNPCs();
		}

		this.statusBlocker.gameObject.SetActive (true);

		// The stage is read once. Every block whose mission ID is at or above it runs, in file
		// order, and each one advances progress after it finishes. For example, a saved stage
		// equal to buildArrowTower skips only naming and runs every later block.
		int tutorialStage = this.missionCenter.getTutorialStage();

		if( tutorialStage <= (int)TutorialMissionIDs.naming )
		{
			this.logTutorialStage();
			yield return this.StartCoroutine( this.namingSequence() );
			// Progress moves on only after a sequence returns. If a sequence is interrupted
			// partway, it starts again from its beginning on the next resume.
			this.missionCenter.upgradeTutorialProgress();
		}
		
		if( tutorialStage <= (int)TutorialMissionIDs.buildArrowTower )
		{
			this.logTutorialStage();
			yield return this.StartCoroutine( this.buildArrowTowerSequence() );
			this.missionCenter.upgradeTutorialProgress();
		}
		
		if( tutorialStage <= (int)TutorialMissionIDs.moveInFirstDefender )
		{
			this.logTutorialStage();
			yield return this.StartCoroutine( this.moveInFirstDefenderSequence() );
			this.missionCenter.upgradeTutorialProgress();
		}

		if( tutorialStage <= (int)TutorialMissionIDs.setTowerAbility )
		{
			this.logTutorialStage();
			yield return this.StartCoroutine( this.setTowerAbilitySequence() );
			this.missionCenter.upgradeTutorialProgress();
		}

		if( tutorialStage <= (int)TutorialMissionIDs.collectCoins )
		{
			this.logTutorialStage();
			yield return this.StartCoroutine( this.collectCoinsSequence() );
			this.missionCenter.upgradeTutorialProgress();
		}

		if( tutorialStage <= (int)TutorialMissionIDs.purchaseGacha )
		{
			this.logTutorialStage();
			yield return this.StartCoroutine( this.purchaseGachaSequence() );
			this.missionCenter.upgradeTutorialProgress();
		}

		if( tutorialStage <= (int)TutorialMissionIDs.putFirstDinoIntoZoo )
		{
			this.logTutorialStage();
			yield return this.StartCoroutine( this.putFirstDinoIntoZooSequence() );
			this.missionCenter.upgradeTutorialProgress();
		}
			
		if( tutorialStage <= (int)TutorialMissionIDs.levelingDino )
		{
			this.logTutorialStage();
			yield return this.StartCoroutine( this.levelingDinoSequence() );
			this.missionCenter.upgradeTutorialProgress();
		}
		
		// The last stage advances progress and then calls DatabaseManager.hardRestart, but only if
		// the branch chosen in gotoPvE1_1Sequence returns.
		if( tutorialStage <= (int)TutorialMissionIDs.gotoPvE1_1 )
		{
			this.logTutorialStage();
			yield return this.StartCoroutine( this.gotoPvE1_1Sequence() );
			this.missionCenter.upgradeTutorialProgress();
			DatabaseManager.hardRestart();
		}
	}
	
	private void logTutorialStage() {
	}

	private IEnumerator namingSequence() {
		// The camera jumps straight to the naming spot; the true form of moveTo is also what the
		// glide helpers use to settle on a destination.
		this.cameraCtrl.moveTo (new Vector2 (-2f, 2f), true);

		// The status bar and navigation bars stay hidden through the opening cutscene and the
		// naming dialog.
		this.hideStatusBar ();
		this.windowManager.hideNaviBars ();
		yield return this.StartCoroutine( this.cutscenePlayer.play( this.dbManager.cutscenes["Tutorial1-b-1"], new Vector3(-2f, 2.1f, -4f) ) );

		// A throwaway People object is only used to roll a random nickname, which becomes the
		// default text of the naming dialog.
		People people = new People( null, null, null );
		people.rollAName ();
		string defaultText = people.nickname;

		yield return this.StartCoroutine( this.windowManager.menuDialogs.accountResetDialogFlowControl( defaultText, "Secret" ) );

		// The filter is removed and two frames pass before the status bar returns for the second
		// cutscene.
		this.cameraCtrl.hideFilter ();
		yield return null;
		yield return null;

		this.showStatusBar ();
		yield return this.StartCoroutine( this.cutscenePlayer.play( this.dbManager.cutscenes["Tutorial1-b-2"], new Vector3(-2f, 2.1f, -4f) ) );
	}

/*****************************
v 1002 起始服务大厅危机 1-2
*****************************/
	private IEnumerator buildArrowTowerSequence() {
		// create the stone NPC as the person to speak to(part of the designed meeting, SLG->Pass this to the meeting scene)
		SLGpeople stone = Instantiate (Resources.Load<Transform>("Tribe/Tutorial_stone"), new Vector3 (1f, 0f, -5.2f), Quaternion.identity).Find ("SLGPeople").GetComponent<SLGpeople> ();
		// The stone NPC is mirrored on x, loops its idle animation and cannot be dragged, so it
		// stays put as a scene prop for the whole stage.
		stone.initialize (stone.transform.parent.GetComponent<Villager>(), this.tribalManager);
		
		stone.villager.transform.localScale = new Vector3 (-1f, 1f, 1f);
		stone.villager.sAnim.state.SetAnimation (0, "idle_village", true);
		stone.slgDrager.dragLock = true;
		yield return null;
		
		// show meeting event button when meet stone
		this.windowManager.hideNaviBars ();
		// The event button is the first way forward for the player; tapping the target tower is
		// the second, wired below.
		this.eventBtn.show ();
		// limit player's choice
		// Totem will be not able to engage
		UIEventListener totemUI = this.tribalManager.houseManager.totem.transform.Find("SLGTotem(Clone)").GetComponent<UIEventListener>();
		// Clearing these lists removes the totem's own tap and press-end handlers.
		// purchaseGachaSequence adds openTotemDlg back later.
		totemUI.OnTapDelegateList.Clear();
		totemUI.OnPressEndDelegateList.Clear();
		
		// Edit tools need to be disabled for unlocking edit zoo mode in future missions
		UIEventListener editUI = this.tribalManager.zooManager.dinoLab.GetComponent<UIEventListener>();
		// The dino lab and every zoo lose their tap handlers too. putFirstDinoIntoZooSequence
		// later gives the first zoo openZooDlg again.
		editUI.OnTapDelegateList.Clear();
		editUI.OnPressEndDelegateList.Clear();
		
		foreach (Zoo zoo in this.tribalManager.zooManager.zoos) {
			editUI = zoo.GetComponent<UIEventListener>();
			editUI.OnTapDelegateList.Clear();
			editUI.OnPressEndDelegateList.Clear();
		}

		// The target tower
		Tower targetSpace = this.tribalManager.houseManager.getHouseByPositionID (1);
		// The tower at position 1 is rewired so that tapping it only sets acceptTutorialMission,
		// not its usual edit dialog.
		UIEventListener targetSpaceButton = targetSpace.transform.Find("SLGTower(Clone)").GetComponent<UIEventListener>();
		targetSpaceButton.OnTapDelegateList.Clear();
		targetSpaceButton.OnTapDelegateList += this.acceptTutorialMission.turnOn;
		targetSpaceButton.OnPressEndDelegateList.Clear();
		targetSpaceButton.OnPressEndDelegateList += this.acceptTutorialMission.turnOn;
		
		// show mission guide bar
		this.missionCenter.insertGuideMission ((int)TutorialMissionIDs.buildArrowTower);
		
		MissionGuideBar bar = this.windowManager.naviBars.missionGuideBar;
		// Both bars are shifted left for this stage and shifted right by the same 0.68 and 0.9
		// once the trigger fires; these pairs must stay equal or the bars drift.
		bar.transform.position += Vector3.left * 0.68f;
		bar.show ();
		
		PositionNaviBar posBar = this.windowManager.naviBars.positionNaviBar;
		posBar.transform.position += Vector3.left * 0.9f;
		posBar.show ();
		
		// Create the Keen
		Vector3 startingPos = new Vector3(HouseManager.getPositionX(1f) + 1f, 2f, 0f);
		SLGpeople keen = Instantiate(Resources.Load<Transform>("Tribe/HOC_keen"), startingPos + new Vector3(-2f, -2f, -1f), Quaternion.identity).Find("SLGPeople").GetComponent<SLGpeople>();
		keen.initialize(keen.transform.parent.GetComponent<Villager>(), this.tribalManager);
		// Keen fades in and then runs the tutorial NPC AI, which is handed this tutor.
		keen.aiCtrl.setAI ("AIfadein", -1f);
		keen.aiCtrl.addAI ("AItutorialNPC", -1f, this);
		
		// wait a moment and show the hint
		this.acceptTutorialMission.reset ();
		this.StartCoroutine ("delayHintForGuideBarToKeen");
		yield return this.StartCoroutine (this.acceptTutorialMission.wait ());
		
		// after first event
		this.windowManager.hideNaviBars ();
		bar.transform.position += Vector3.right * 0.68f;
		bar.hide ();
		posBar.transform.position += Vector3.right * 0.9f;
		posBar.hide ();
		this.eventBtn.hide ();
		
		// Stopping the hint before its 2 second delay means it never appears. The pointer and
		// panel are taken back from the guide bar before hiding, because the hint may have
		// parented them to it.
		this.StopCoroutine ("delayHintForGuideBarToKeen");
		this.clickPointer.parent = this.transform;
		this.instructionPanel.parent = this.transform;
		this.hideItems (this.clickPointer, this.instructionPanel);

		yield return this.StartCoroutine( this.moveCameraTo( startingPos ) );
		yield return null;
		// The walking Keen villager is destroyed once the camera has arrived, because the cutscene
		// uses its own Keen actor.
		Destroy (keen.villager.gameObject);
		yield return this.StartCoroutine (this.cutscenePlayer.play (this.dbManager.cutscenes ["Tutorial2-a-1"], startingPos + new Vector3 (0f, 0.1f, -4f)));

		// The tower's child is looked up again and its tap and press-end lists now open the tower
		// edit dialog, replacing the trigger handlers set earlier.
		targetSpaceButton = targetSpace.transform.Find ("SLGTower(Clone)").GetComponent<UIEventListener> ();
		targetSpaceButton.OnTapDelegateList.Clear ();
		targetSpaceButton.OnTapDelegateList += targetSpaceButton.GetComponent<SLGTower>().openTowerEditDlg;
		targetSpaceButton.OnPressEndDelegateList.Clear ();
		targetSpaceButton.OnPressEndDelegateList += targetSpaceButton.GetComponent<SLGTower>().openTowerEditDlg;

		// The filter goes to depth -5 and the tower and Keen are lifted to -8, so these two stand
		// apart from the dimmed scene.
		this.cameraCtrl.showFilter (-5f);
		this.highlight (targetSpace.transform, -8f);

		CutsceneActor keenActor = this.cutscenePlayer.actors["Keen"];
		keenActor.transform.position = startingPos + new Vector3(-2f, -2f, 0f);
		this.highlight (keenActor.transform, -8f);

		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins2-a-2"));
		this.clickPointer.position = new Vector3 (startingPos.x, -0.3f, -9f);
		this.instructionPanel.position = this.clickPointer.position + Vector3.right * 1.6f;
		
		// Opening the tower edit dialog is detected only by the window manager reporting a window
		// on screen.
		while (true) {
			if( this.windowManager.isShowing() )
				break;
			yield return null;
		}
		
		this.unHighlight (keenActor.transform, targetSpace.transform);
		this.hideItems (this.clickPointer, this.instructionPanel);
		// The blocker goes up before Keen's bubble, so the dialog cannot be used until the bubble
		// is dismissed.
		this.enableBlocker ();
		yield return new WaitForSeconds(0.4f);
		yield return this.StartCoroutine( this.showTalkBubble( new CutsceneLine("Keen", this.dbManager.localeString("tutorial", "ins2-a-3"), "keenHead") ) );
		
		// Hightlight the ChooseArrowTower Screen Component
		UIButton houseConstructBtn = windowManager.houseDialogs.chooseBuildingDlg.transform.Find("ChooseArrowTower/Button").GetComponent<UIButton>();
		highlight (houseConstructBtn.transform, -8f);
		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins2-a-4"));
		this.clickPointer.position = houseConstructBtn.transform.position + new Vector3 (0.7f, -0.48f, -0.1f);
		this.instructionPanel.position = this.clickPointer.position + Vector3.right * 1.6f;

		// The step ends only when the camera's last recorded touch was this button with a tap or
		// press-end event; touches anywhere else keep the loop waiting.
		while (true) {
			if( this.cameraCtrl.getLastObject() == houseConstructBtn.transform && 
			   (this.cameraCtrl.getLastEvent() == "OnTap" || this.cameraCtrl.getLastEvent() == "OnPressEnd" )
			   )
				break;
			
			yield return null;
		}
		
		this.unHighlight (houseConstructBtn.transform);
		this.hideItems (this.clickPointer, this.instructionPanel);
		this.windowManager.naviBars.hide ();
		yield return null;
		// Any level-ups the tribe has earned are played out, one dialog per level, before the
		// blocker is removed.
		yield return this.StartCoroutine (this.tribalLevelUp());
		this.disableBlocker ();
		
		yield return this.StartCoroutine( this.cutscenePlayer.play( this.dbManager.cutscenes["Tutorial2-a-2"], startingPos + new Vector3(0f, 0.1f, -4f) ) );
		
		// Keen is placed at the far left before the 3 second camera glide to x -19.6, where the
		// next stage begins.
		keenActor.transform.position = new Vector3(-21.1f, 0f, -4f);
		yield return this.StartCoroutine( this.moveCameraTo( new Vector3(-19.6f, 2f, 0f), 3f ) );
		
		yield return null;
		// The stone prop made at the start of this stage is removed by destroying its root object.
		Destroy (stone.transform.parent.gameObject);
	}
	
	/// <summary>
	/// The glide length comes from cameraCtrl.moveTo. The loop keeps waiting until that time has
	/// run out and the SpeedMonitor's dx is within 0.001 of zero, then snaps to the destination and
	/// stops the camera. The blocker is re-placed every frame so it follows the moving camera, and
	/// it is parked again at the end, even if the caller had raised it before the call.
	/// </summary>
	private IEnumerator moveCameraTo(Vector3 dest) {
		float eta = this.cameraCtrl.moveTo (new Vector2 (dest.x, dest.y));
		SpeedMonitor sm = this.cameraCtrl.GetComponent<SpeedMonitor>();
		Debug.Log ("TutorialTutor: moveCameraTo" + dest.ToString ());
		while (eta > 0f || Mathf.Abs(sm.dx) > 0.001f) {
			this.enableBlocker();
			eta -= Time.deltaTime;
			yield return null;
		}
		this.cameraCtrl.moveTo (new Vector2 (dest.x, dest.y), true);
		this.cameraCtrl.stop ();
		this.disableBlocker ();
	}

	/// <summary>
	/// Same as the other overload, but the camera is moved by AnimationManager.smoothMove over the
	/// given number of seconds. For example, eta 3 at 60 frames per second waits at least about 180
	/// frames before the camera is snapped and the blocker parked.
	/// </summary>
	private IEnumerator moveCameraTo(Vector3 dest, float eta) {
		this.StartCoroutine( AnimationManager.smoothMove (this.cameraCtrl.transform, dest, Vector3.one, eta, 0.5f ) );
		SpeedMonitor sm = this.cameraCtrl.GetComponent<SpeedMonitor>();
		Debug.Log ("TutorialTutor: moveCameraTo" + dest.ToString () + " ETA = " + eta.ToString() + "sec.");
		while (eta > 0f || Mathf.Abs(sm.dx) > 0.001f) {
			this.enableBlocker();
			eta -= Time.deltaTime;
			yield return null;
		}
		this.cameraCtrl.moveTo (new Vector2 (dest.x, dest.y), true);
		this.cameraCtrl.stop ();
		this.disableBlocker ();
	}
	
	private IEnumerator showTalkBubble(CutsceneLine line) {
		// The bubble is placed 2.55 below the camera centre at z -9.5. Its next button appears
		// only after 0.5 seconds, and the bubble stays until a full click is seen.
		this.talkBubble.transform.position = this.cameraCtrl.transform.position + new Vector3 (0f, -2.55f, -9.5f);
		this.talkBubble.setLine (line);
		this.talkBubble.show ();
		yield return new WaitForSeconds (0.5f);
		this.talkBubble.nxtBtn.show ();
		yield return this.StartCoroutine (this.waitForClick ());
		this.talkBubble.hide ();
	}

	/// <summary>
	/// Like showTalkBubble, but the caller chooses the world position.
	/// </summary>
	private IEnumerator showTalkBubbleSmall(Vector3 position, CutsceneLine line) {
		this.talkBubble_small.transform.position = position;
		this.talkBubble_small.setLine (line);
		this.talkBubble_small.show ();
		yield return new WaitForSeconds (0.5f);
		this.talkBubble_small.nxtBtn.show ();
		yield return this.StartCoroutine (this.waitForClick ());
		this.talkBubble_small.hide ();
	}
	
	private IEnumerator tribalLevelUp() {
		// Levels up while the stored experience covers the limit for the next level; expLimit
		// therefore needs an entry at tribalLevel + 1. For example, at level 2 with 150 exp,
		// expLimit[3] = 100 and expLimit[4] = 200, one pass leaves 50 exp at level 3, and the loop
		// then stops.
		while( this.tribalManager.tribe.tribalExp >= this.dbManager.expLimit[this.tribalManager.tribe.tribalLevel + 1] )
		{
			this.tribalManager.tribe.tribalExp -= this.dbManager.expLimit[this.tribalManager.tribe.tribalLevel + 1];
			this.tribalManager.tribe.tribalLevel++;
			// The runtime user info is raised alongside the tribe, so both count the same level.
			this.dbManager.userInfo.tribalLevel++;
			
			GameObject statusBar = GameObject.Find("StatusBar");
			if( statusBar != null )
			{
				statusBar.GetComponent<StatusBar>().expBar.setHPimmed(0f);
			}
			
			// The level change is started as its own coroutine and is not awaited; only the
			// level-up dialog holds this loop.
			this.StartCoroutine( DBCupTribalLvExt.upTribalLv( this.dbManager ) );
			
			// You level up to x!
			yield return this.StartCoroutine( SystemDialog.tribalLevelUpDialog() );
		}
	}

	/// <summary>
	/// After 2 seconds, points at the guide bar and parents the pointer and panel to it, so they
	/// move with the bar until buildArrowTowerSequence takes them back.
	/// </summary>
	private IEnumerator delayHintForGuideBarToKeen() {
		yield return new WaitForSeconds (2f);
		MissionGuideBar mgb = this.windowManager.naviBars.missionGuideBar;
		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins2-a-1"));
		this.clickPointer.position = mgb.transform.position + new Vector3 (1.4f, -0.7f, -0.1f);
		this.instructionPanel.position = this.clickPointer.position + Vector3.right * 1.6f;
		this.clickPointer.parent = mgb.transform;
		this.instructionPanel.parent = mgb.transform;
	}
	
	/*****************************
v 1003 服务大厅搬了新居民来
*****************************/
	private IEnumerator moveInFirstDefenderSequence() {
		// init the stone action for remaining
		SLGpeople stone = Instantiate (Resources.Load<Transform>("Tribe/Tutorial_stone"), new Vector3 (1f, 0f, -5.2f), Quaternion.identity).Find ("SLGPeople").GetComponent<SLGpeople> ();
		// A fresh stone prop is created because the previous stage destroyed its own at the end.
		stone.initialize (stone.transform.parent.GetComponent<Villager>(), this.tribalManager);
		
		stone.villager.transform.localScale = new Vector3 (-1f, 1f, 1f);
		stone.villager.sAnim.state.SetAnimation (0, "idle_village", true);
		stone.slgDrager.dragLock = true;
		yield return null;
		
		Vector3 startingPos = new Vector3(-19.6f, 0f, 0f);
		this.cameraCtrl.moveTo(new Vector2(startingPos.x, 2f), true);
		this.windowManager.hideNaviBars();
		
		// load the keen position
		if (!this.cutscenePlayer.actors.ContainsKey ("Keen")) {
			this.cutscenePlayer.loadCutsceneActor ("Keen");
			this.cutscenePlayer.actors ["Keen"].GetComponent<SkeletonAnimation> ().state.SetAnimation (0, "idle_village", true);
		}
		CutsceneActor keen = this.cutscenePlayer.actors["Keen"];
		keen.transform.position = startingPos + new Vector3 (-1.5f, 0f, -4f);
		// The mouse is locked for the first 5.5 seconds while the new villager arrives.
		this.cameraCtrl.mouseLock = true;
		
		// set the maskSprite for preventing dragging event of npcs in tribal scene, and allowing being dragged when in the TowerEditPage
		this.blocker.position = new Vector3(0f, 0f, -2.05f);
		// Dropping the drag block lets drags through the blocker in this stage; the same handler
		// is added back once a villager is in the tower.
		this.blocker.GetComponent<UIEventListener>().OnDragStartDelegateList -= UIEventListener.blockDragEvent;
		
		// Villagers start moving in again with this stage's own parameters;
		// resetMoveInPeopleParameters restores the defaults afterwards.
		this.slgPeopleManager.setMoveInPeopleParameters(5f, 0f, 0.1f, People.Profession.valueHolder);
		this.slgPeopleManager.resumeMoveInPeople();		
		
		yield return new WaitForSeconds(5.5f);
		this.cameraCtrl.mouseLock = false;
		yield return new WaitForSeconds(0.6f);
		
		// Accept by keen
		yield return this.StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial2-b-1"], startingPos + new Vector3 (0f, 2.1f, -4f)));
		keen.transform.position = startingPos + new Vector3 (-1.5f, 0f, -4f);

		Tower targetTower = this.tribalManager.houseManager.getHouseByPositionID(1);
		Villager targetVillager = null;

		while (true) {
			this.enableBlocker();
			// The drag hint shows only while the newest villager exists and has a dialog bubble
			// up; otherwise the pointer is hidden.
			targetVillager = this.slgPeopleManager.newPeople;

			if( targetVillager == null || targetVillager != null && targetVillager.slgPeople.slgTalker.currentDialogBubble == null)
				this.hideItems( this.dragPointerD );
			else
				this.dragPointerD.position = new Vector3(-17.6f, -0.2f, -9f);

			// The stage ends as soon as the tower at position 1 holds at least one person.
			if( targetTower.peopleInHouse.Count > 0 )
				break;

			yield return null;
		} 
		
		this.slgPeopleManager.resetMoveInPeopleParameters();
		this.blocker.GetComponent<UIEventListener>().OnDragStartDelegateList += UIEventListener.blockDragEvent;
		yield return new WaitForSeconds(1f);
		yield return this.StartCoroutine( this.moveCameraTo( new Vector3(HouseManager.getPositionX(1f) + 1f, 2f, 0f) , 3f ) );
		
		Destroy (stone.transform.parent.gameObject);
		// Move-ins are paused again after the camera returns, matching the paused state that
		// start() set up.
		this.slgPeopleManager.pauseMoveInPeople();
	}

	/*****************************
v 1004 都市開發計畫 1-3
*****************************/
	private IEnumerator setTowerAbilitySequence() {
		// Act 1 - Stone tell you there's a newcommer
		yield return null;
		this.windowManager.hideNaviBars();
		Vector3 startingPos = new Vector3(HouseManager.getPositionX(1f) + 1f, 0f, 0f);
		this.cameraCtrl.moveTo(new Vector2(startingPos.x, 2f), true);
		Tower target = this.tribalManager.houseManager.getHouseByPositionID(1);

		// Stone is loaded as a cutscene actor when no earlier cutscene created it in this run.
		if (!this.cutscenePlayer.actors.ContainsKey ("Stone")) {
			this.cutscenePlayer.loadCutsceneActor ("Stone");
			this.cutscenePlayer.actors ["Stone"].GetComponent<SkeletonAnimation> ().state.SetAnimation (0, "idle_village", true);
		}
		CutsceneActor stone = this.cutscenePlayer.actors["Stone"];
		stone.transform.position = new Vector3(1f, 0f, -5.2f);
		stone.transform.localScale = new Vector3(-1f, 1f, 1f);
		(stone as CutsceneNPC).stay ();

		yield return this.StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial2-c-1"], startingPos + new Vector3 (0f, 2.1f, -4f)));
		// Stone's position and facing are set again after the cutscene, since the cutscene may
		// have moved it.
		stone.transform.position = new Vector3(1f, 0f, -5.2f);
		stone.transform.localScale = new Vector3(-1f, 1f, 1f);
		
		this.cameraCtrl.showFilter(-5f);
		this.highlight (target.transform, -8f);
		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins2-c-1"));
		this.clickPointer.position = new Vector3(startingPos.x, -0.4f, -9f);
		this.instructionPanel.position = this.clickPointer.position + Vector3.right * 1.6f;
		while (true) {
			if( this.windowManager.isShowing() )
				break;
			yield return null;
		}
		
		this.enableBlocker ();
		this.unHighlight (target.transform);
		this.hideItems (this.clickPointer, this.instructionPanel);
		// Stone is hidden while the tower edit dialog is open and shown again at the end of the
		// stage.
		stone.gameObject.SetActive (false);
		yield return new WaitForSeconds (0.8f);
		yield return this.StartCoroutine (this.showTalkBubble (new CutsceneLine ("Keen", this.dbManager.localeString ("tutorial", "ins2-c-2"), "keenHead")));
		Transform toggleBtn = this.windowManager.houseDialogs.towerEditDlg.towerEditPage.changeTypeBtn.transform;
		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins2-c-3"));
		this.clickPointer.position = toggleBtn.position + new Vector3(0.15f, -0.6f, -3f);
		this.instructionPanel.position = this.clickPointer.position + Vector3.right * 1.6f;
		this.highlight (toggleBtn, -8f);
		while (true) {
			if( this.cameraCtrl.getLastObject() == toggleBtn && 
			   (this.cameraCtrl.getLastEvent() == "OnTap" || this.cameraCtrl.getLastEvent() == "OnPressEnd" )
			   )
				break;
			
			yield return null;
		}
		this.unHighlight (toggleBtn);
		this.hideItems (this.clickPointer, this.instructionPanel);
		yield return new WaitForSeconds(0.6f);
		
		// Act 2 - Keen show the tower ability operation
		yield return this.StartCoroutine (this.showTalkBubble (new CutsceneLine ("Keen", this.dbManager.localeString ("tutorial", "ins2-c-4"), "keenHead")));
		
		// Each of the following lines moves the still pointer to a fixed spot on the edit dialog
		// before Keen's next line; the two lines without a move keep the previous spot.
		this.stillPointer.position = new Vector3(-7.2f, 2.05f, -9.5f);
		yield return this.StartCoroutine (this.showTalkBubble (new CutsceneLine ("Keen", this.dbManager.localeString ("tutorial", "ins2-c-5"), "keenHead")));
		
		this.stillPointer.position = new Vector3(-7.1f, 1.56f, -9.5f);
		yield return this.StartCoroutine (this.showTalkBubble (new CutsceneLine ("Keen", this.dbManager.localeString ("tutorial", "ins2-c-6"), "keenHead")));
		
		this.stillPointer.position = new Vector3(-7.88f, 1.62f, -9.5f);
		yield return this.StartCoroutine (this.showTalkBubble (new CutsceneLine ("Keen", this.dbManager.localeString ("tutorial", "ins2-c-7"), "keenHead")));
		
		yield return this.StartCoroutine (this.showTalkBubble (new CutsceneLine ("Keen", this.dbManager.localeString ("tutorial", "ins2-c-8"), "keenHead")));
		
		this.stillPointer.position = new Vector3(-7.47f, 1.17f, -9.5f); // upside down
		// The pointer is turned upside down for one line, and its rotation is reset before hiding
		// so later uses point the usual way.
		this.stillPointer.localRotation = Quaternion.Euler (0f,0f,180f);
		yield return this.StartCoroutine (this.showTalkBubble (new CutsceneLine ("Keen", this.dbManager.localeString ("tutorial", "ins2-c-9"), "keenHead")));
		
		yield return this.StartCoroutine (this.showTalkBubble (new CutsceneLine ("Keen", this.dbManager.localeString ("tutorial", "ins2-c-10"), "keenHead")));
		
		this.stillPointer.localRotation = Quaternion.identity;
		this.hideItems (this.stillPointer);
		
		// Tip
		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins2-c-11"));
		this.clickPointer.position = toggleBtn.position + new Vector3(0.15f, -0.6f, -3f);
		this.instructionPanel.position = this.clickPointer.position + Vector3.right * 1.6f;
		this.highlight (toggleBtn, -8f);
		while (true) {
			if( this.cameraCtrl.getLastObject() == toggleBtn && 
			   (this.cameraCtrl.getLastEvent() == "OnTap" || this.cameraCtrl.getLastEvent() == "OnPressEnd" )
			   )
				break;
			
			yield return null;
		}
		this.unHighlight (toggleBtn);
		this.hideItems (this.clickPointer, this.instructionPanel);
		yield return new WaitForSeconds(0.6f);
		
		// Que the player try to change ability
		TowerEditPage towerEditPage = this.windowManager.houseDialogs.towerEditDlg.towerEditPage;
		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins2-c-12"));
		// The drag starts from the first occupant shown in the tower's people list; the previous
		// stage ended only once the tower had an occupant.
		Transform startDragArea = towerEditPage.peopleInTowerScrollAdder.transform.Find ("Content").GetComponent<UIComponent>().children [0].GetComponent<PeopleInTowerDisplay>().infoDisplay.simpleVillagerEventListener.transform;
		this.highlight (startDragArea, -8f);
		while (true) {
			// The loop ends when any slot shows an ability icon. The drag pointer is hidden while
			// a drag is in progress and put back at a fixed offset from the dialog's parent
			// otherwise.
			if( this.isTowerAbilityChanged() )
				break;
			if(towerEditPage.isDragging)
				this.hideItems(this.dragPointerA, this.instructionPanel);
			else
			{
				this.dragPointerA.position =  towerEditPage.transform.parent.position + new Vector3(-1.6f, -0.8f, -4f);
				this.instructionPanel.position =  this.dragPointerA.position;
			}
			yield return null;
		}
		
		this.unHighlight (startDragArea);
		this.hideItems (this.dragPointerA, this.instructionPanel);
		yield return this.StartCoroutine (this.showTalkBubble (new CutsceneLine("Keen", this.dbManager.localeString ("tutorial", "ins2-c-13"), "keenHead")));
		yield return this.StartCoroutine (this.showTalkBubble (new CutsceneLine("Keen", this.dbManager.localeString ("tutorial", "ins2-c-14"), "keenHead")));
		
		UIButton cancelBtn = this.windowManager.houseDialogs.towerEditDlg.transform.Find("ButtonCancel").GetComponent<UIButton>();
		this.highlight (cancelBtn.transform, -8f);
		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins2-c-15"));
		this.clickPointer.position = cancelBtn.transform.position + new Vector3(0.15f, -0.6f, -0.1f);
		this.instructionPanel.position = this.clickPointer.position + Vector3.left * 1.6f;
		// The cancel step ends when no window is showing, however the dialog was closed.
		while (true) {
			if( !this.windowManager.isShowing() )
				break;
			yield return null;
		}
		
		this.unHighlight (cancelBtn.transform);
		this.hideItems (this.clickPointer, this.instructionPanel);
		
		this.windowManager.hideNaviBars();
		stone.gameObject.SetActive (true);
		yield return new WaitForSeconds (0.1f);
	}
	
	/// <summary>
	/// True as soon as any slot display has an ability icon sprite; with no slot displays it is
	/// false. A slot that already had an icon ends the wait at once.
	/// </summary>
	private bool isTowerAbilityChanged() {
		TowerEditPage towerEditPage = this.windowManager.houseDialogs.towerEditDlg.towerEditPage;
		foreach (TowerSlotDisplay display in towerEditPage.slotDisplays) {
			if( display.abilityIcon.sprite != null )
				return true;
		}
		return false;
	}
	
	/*****************************
v 1005 新增營收 1-4
*****************************/
	private IEnumerator collectCoinsSequence() {
		// Act 1
		yield return null;
		this.windowManager.hideNaviBars();
		Vector3 startingPos = new Vector3(HouseManager.getPositionX(1f) + 1f, 0f, 0f);
		this.cameraCtrl.moveTo(new Vector2(startingPos.x, 2f), true);

		// As in setTowerAbilitySequence, Stone is loaded when this run has not created it yet.
		if (!this.cutscenePlayer.actors.ContainsKey ("Stone")) {
			this.cutscenePlayer.loadCutsceneActor ("Stone");
			this.cutscenePlayer.actors ["Stone"].GetComponent<SkeletonAnimation> ().state.SetAnimation (0, "idle_village", true);
		}
		CutsceneActor stone = this.cutscenePlayer.actors["Stone"];
		stone.transform.position = new Vector3(1f, 0f, -5.2f);
		stone.transform.localScale = new Vector3(-1f, 1f, 1f);
		(stone as CutsceneNPC).stay ();
		
		yield return this.StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial2-d-1"], startingPos + new Vector3 (0f, 2.1f, -4f)));

		stone.transform.position = new Vector3(1f, 0f, -5.2f);
		stone.transform.localScale = new Vector3(-1f, 1f, 1f);
		
		// Prolog
		CutsceneActor keen = this.cutscenePlayer.actors["Keen"];
		keen.transform.position = startingPos + new Vector3(-2f, 0f, -4f);
		
		Tower target = this.tribalManager.houseManager.getHouseByPositionID(1);
		Transform bubble = target.transform.Find ("SLGTower(Clone)/HarvestCoinBubble");
		// A local trigger plus harvestBubbleTapped are added to both tap and press-end, and all
		// four are removed after the tap, so the bubble keeps only its own handlers afterwards.
		CoroutineUtility.Trigger tapped = new CoroutineUtility.Trigger ();
		UIEventListener uie = bubble.GetComponent<UIEventListener> ();
		uie.OnTapDelegateList += tapped.turnOn;
		uie.OnTapDelegateList += this.harvestBubbleTapped;
		uie.OnPressEndDelegateList += tapped.turnOn;
		uie.OnPressEndDelegateList += this.harvestBubbleTapped;
		
		this.cameraCtrl.showFilter(-5f);
		this.highlight (bubble, -8f);
		// Keen is lifted to -8.1, just past the bubble's -8.
		this.highlight (keen.transform, -8.1f);
		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins2-d-1"));
		this.clickPointer.position = bubble.position + new Vector3(0f, -1.2f, -0.1f);
		this.instructionPanel.position = this.clickPointer.position + Vector3.right * 1.6f;
		yield return this.StartCoroutine (tapped.wait ());
		this.unHighlight (bubble, keen.transform);
		this.hideItems (this.clickPointer, this.instructionPanel);
		this.cameraCtrl.hideFilter();
		this.disableBlocker ();
		uie.OnTapDelegateList -= tapped.turnOn;
		uie.OnTapDelegateList -= this.harvestBubbleTapped;
		uie.OnPressEndDelegateList -= tapped.turnOn;
		uie.OnPressEndDelegateList -= this.harvestBubbleTapped;
		
		yield return this.StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial2-d-2"], startingPos + new Vector3 (0f, 2.1f, -4f)));
		stone.transform.position = new Vector3(1f, 0f, -5.2f);
		stone.transform.localScale = new Vector3(-1f, 1f, 1f);
		keen.transform.position = new Vector3(1.5f, 0f, -5.2f);
		keen.transform.localScale = new Vector3(-1f, 1f, 1f);
		// The camera glides to x -0.5 over 1.5 seconds, where the next stage opens.
		yield return this.StartCoroutine( this.moveCameraTo( new Vector3(-0.5f, 2f, 0f) , 1.5f ) );
	}

	/// <summary>
	/// The tower is found on the parent of the tapped object. Only when its current profit is below
	/// 1 is a harvest request started with the tower id and 0; for example, a profit of 0.4 sends
	/// it and a profit of 3 does not.
	/// </summary>
	public void harvestBubbleTapped(GameObject go) {
		SLGTower tower = go.transform.parent.GetComponent<SLGTower> ();
		float coins = tower.getCurrentProfit ();
		if (coins < 1f) {
			this.StartCoroutine( DBCharvestCoinExt.harvestCoin( this.dbManager, tower.tower.id, 0, result => {
			} ) );
		}
	}

	/*****************************
v 1006 儲存設施需要擴充 1-5
*****************************/
	private IEnumerator purchaseGachaSequence() {
		Totem totem = this.tribalManager.houseManager.totem;
		this.cameraCtrl.moveTo (new Vector2 (-0.5f, 2f), true);
		
		this.showStatusBar ();
		this.windowManager.hideNaviBars ();
		// The status bar stays shown for this stage; it opens with a cutscene centred at x -0.5.
		yield return this.StartCoroutine( this.cutscenePlayer.play( this.dbManager.cutscenes["Tutorial3-a-1"], new Vector3(-0.5f, 2.1f, -4f) ) );
		
		CutsceneActor stone = this.cutscenePlayer.actors["Stone"];
		stone.transform.position = new Vector3(1f, 0f, -5.2f);
		stone.transform.localScale = new Vector3(-1f, 1f, 1f);
		
		CutsceneActor maya = this.cutscenePlayer.actors["Maya"];
		maya.transform.position = new Vector3(-2f, 0f, -5.2f);
		
		CutsceneActor keen = this.cutscenePlayer.actors["Keen"];
		keen.transform.position = new Vector3(1.5f, 0f, -5.2f);
		keen.transform.localScale = new Vector3(-1f, 1f, 1f);
		
		yield return this.StartCoroutine( this.moveCameraTo( new Vector3(0f, 2f, 0f) , 0.5f ) );
		
		// buildArrowTowerSequence cleared the totem's tap lists; adding openTotemDlg here makes
		// the totem open its dialog again.
		SLGTotem slgTotem = totem.transform.Find("SLGTotem(Clone)").GetComponent<SLGTotem>();
		UIEventListener uie = slgTotem.GetComponent<UIEventListener>();
		uie.OnTapDelegateList += slgTotem.openTotemDlg;
		uie.OnPressEndDelegateList += slgTotem.openTotemDlg;
		
		// Prolog
		this.cameraCtrl.showFilter(-5f);
		this.highlight (totem.transform, -8f);
		this.highlight (stone.transform, -8f);
		this.highlight (maya.transform, -8f);
		this.highlight (keen.transform, -8f);
		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins3-a-1"));
		this.clickPointer.position = new Vector3(1f, -0.3f, -9.7f);
		this.instructionPanel.position = this.clickPointer.position + Vector3.right * 1.6f;
		while (true) {
			if( this.windowManager.isShowing() )
				break;
			yield return null;
		}
		
		this.hideItems (this.clickPointer, this.instructionPanel);
		this.unHighlight (stone.transform);
		this.unHighlight (maya.transform);
		this.unHighlight (keen.transform);
		this.unHighlight (totem.transform);
		
		TotemEditDialog totemDlg = this.windowManager.houseDialogs.totemEditDlg;
		UIButton cancelBtn = totemDlg.transform.Find ("ButtonCancel").GetComponent<UIButton> ();
		
		this.enableBlocker ();
		// The blocker is raised while the gacha list scrolls, so nothing can be tapped until
		// Keen's lines are done.
		UIContent content = totemDlg.gachaPage.transform.Find ("ScrollField/Content").GetComponent<UIContent> ();
		
		GachaDisplay[] displays = content.transform.GetComponentsInChildren<GachaDisplay> ();
		GachaDisplay targetGacha = null;
		Transform buyBtn = null;
		
		int i = 0;
		// i ends as the index of the display whose data id is 2, or as the number of displays when
		// none matches, in which case buyBtn stays null.
		for (; i < displays.Length; i++) {
			if( displays[i].data.id == 2 )
			{
				targetGacha = displays[i];
				buyBtn = targetGacha.summon1Btn.transform;
				break;
			}
		}
		
		// The list is scrolled so that entry sits at the top: each entry is counted as 2 units
		// tall, so index 3 gives y 6.
		Vector3 anchor = new Vector3( content.transform.localPosition.x, i * 2f, content.transform.localPosition.z );
		yield return this.StartCoroutine( AnimationManager.smoothMove( content.transform, anchor, Vector3.one, 0.7f, 0.5f ) );
		this.enableBlocker ();
		
		//keen speaks
		yield return new WaitForSeconds(0.6f);
		
		totemDlg.npcSpeaks (this.dbManager.localeString ("tutorial", "ins3-a-2"),-1);
		
		// Each NPC line waits for a full click before the next line or step.
		yield return this.StartCoroutine( this.waitForClick() );
		
		totemDlg.npcSpeaks (this.dbManager.localeString ("tutorial", "ins3-a-3"),-1);
		
		yield return new WaitForSeconds(0.1f);
		
		yield return this.StartCoroutine( this.waitForClick() );
		this.enableBlocker ();
		this.highlight (buyBtn, -8f);
		this.clickPointer.position = buyBtn.transform.position + new Vector3(0.4f, -0.56f, -1f);
		
		this.instructionText.setText ( this.dbManager.localeString ("tutorial", "ins3-a-4"));
		this.instructionPanel.position = this.clickPointer.position + new Vector3 (1.6f, 0f, 0f);
		while (true) {
			if( this.cameraCtrl.getLastObject() == buyBtn && 
			   (this.cameraCtrl.getLastEvent() == "OnTap" || this.cameraCtrl.getLastEvent() == "OnPressEnd" )
			   )
				break;
			
			yield return null;
		}
		
		this.unHighlight (buyBtn);
		this.hideItems (this.clickPointer, this.instructionPanel);
		
		UIButton noBtn = GameObject.Find ("ConfirmSpendSoulgemDialog(Clone)").transform.Find ("NoButton").GetComponent<UIButton> ();
		// The No button on the spend confirmation is greyed and disabled so the only way on is to
		// confirm; it is enabled again below.
		UIButton.disableLabeledButton(noBtn, noBtn.transform.Find("Label").GetComponent<UILabel>(), new Color(0.5f, 0.5f, 0.5f));
		
		// Waits for the totem dialog to hide and then to show again; only after it is back is the
		// list scroll position reapplied.
		while (true) {
			if( totemDlg.isHiding() )
				break;
			yield return null;
		}
		
		while (true) {
			if( !totemDlg.isHiding() )
				break;
			yield return null;
		}
		
		content.transform.localPosition = anchor;
		this.highlight (cancelBtn.transform, -8f);
		noBtn.enabled = true;
		
		// Level-ups earned in this stage are played before the cancel prompt appears.
		yield return this.StartCoroutine (this.tribalLevelUp());
		
		this.clickPointer.position = cancelBtn.transform.position + new Vector3(0.1f, -0.86f, -1f);
		this.instructionText.setText ( this.dbManager.localeString ("tutorial", "ins3-a-5"));
		this.instructionPanel.position = this.clickPointer.position + new Vector3 (-1.6f, 0f, 0f);
		
		while (true) {
			if( !this.windowManager.isShowing() )
				break;
			yield return null;
		}
		this.showStatusBar ();
		this.windowManager.hideNaviBars();
		this.unHighlight (cancelBtn.transform);
		this.hideItems (this.clickPointer, this.instructionPanel);
		
		yield return this.StartCoroutine( this.moveCameraTo( new Vector3(-0.5f, 2f, 0f) , 0.5f ) );

		yield return this.StartCoroutine( this.cutscenePlayer.play( this.dbManager.cutscenes["Tutorial3-a-2"], new Vector3(-0.5f, 2.1f, -4f) ) );
		
		stone.transform.position = new Vector3(1f, 0f, -5.2f);
		stone.transform.localScale = new Vector3(-1f, 1f, 1f);
		
		keen.transform.position = new Vector3(1.5f, 0f, -5.2f);
		keen.transform.localScale = new Vector3(-1f, 1f, 1f);
	}

	/*****************************
v 1007 第一隻恐龍來了 1-6
*****************************/
	private IEnumerator putFirstDinoIntoZooSequence() {
		// Pick the target zoo
		Zoo targetZoo = this.tribalManager.zooManager.zoos.Find( x => x.positionID == 1 );
		Vector3 startingPos = new Vector3(ZooManager.getPositionX(1f), 2f, 0f);

		// Hide the Maya
		this.tribalManager.zooManager.dinoLab.transform.Find ("Watchtower/Maya").localPosition += Vector3.forward * 50f;
		this.windowManager.hideNaviBars();
		
		// init the maya action for remaining
		SLGpeople maya = Instantiate (Resources.Load<Transform>("Tribe/Tutorial_maya"), startingPos + new Vector3 (2f, -2f, -2f), Quaternion.identity).Find ("SLGPeople").GetComponent<SLGpeople> ();
		maya.initialize (maya.transform.parent.GetComponent<Villager>(), this.tribalManager);
		
		maya.villager.transform.localScale = new Vector3 (-1f, 1f, 1f);
		maya.aiCtrl.setAI ("AIfadein", -1f);
		maya.aiCtrl.addAI ("AItutorialNPC", -1f, this);
		
		yield return this.StartCoroutine( this.moveCameraTo( startingPos ) );
		yield return null;
		// As with Keen earlier, the walking villager is destroyed once the camera arrives and the
		// cutscene's Maya actor takes its place.
		Destroy (maya.villager.gameObject);
		yield return this.StartCoroutine(this.cutscenePlayer.play( this.dbManager.cutscenes["Tutorial3-b-1"], startingPos + new Vector3(0f, 0.1f, -4f) ));

		// Color the target spot
		this.cameraCtrl.showFilter(-5f);
		this.highlight (targetZoo.transform, -8f);

		UIEventListener uie = targetZoo.GetComponent<UIEventListener>();
		// The zoo's cleared tap lists now open its zoo dialog.
		uie.OnTapDelegateList.Clear();
		uie.OnTapDelegateList += targetZoo.openZooDlg;
		uie.OnPressEndDelegateList.Clear();
		uie.OnPressEndDelegateList += targetZoo.openZooDlg;

		// Prolog Maya speaks
		CutsceneActor mayaActor = this.cutscenePlayer.actors["Maya"];
		mayaActor.transform.position = startingPos + new Vector3(2f, -2f, 0f);
		this.highlight (mayaActor.transform, -9.2f);
		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins3-b-1"));
		this.clickPointer.position = new Vector3(startingPos.x, -0.3f, -9.3f);
		this.instructionPanel.position = this.clickPointer.position + Vector3.right * 1.6f;
		
		while (true) {
			if( this.windowManager.isShowing() )
				break;
			yield return null;
		}

		this.unHighlight (mayaActor.transform, targetZoo.transform);
		this.hideItems (this.clickPointer, this.instructionPanel);

		DinoListDialog dinoDlg = this.windowManager.dinoDialogs.dinoListDialog;
		// The list is sorted with option 3 before the first item is chosen as the target icon; the
		// item's info button is moved 50 units toward -z.
		dinoDlg.sortingOptionBtnPressed (3);
		Transform dinoIcon = dinoDlg.transform.Find("ScrollField").GetComponent<DinoListScrollAdder>().items[0];
		dinoIcon.Find ("DinoInfoButton").localPosition += Vector3.back * 50f;

		yield return new WaitForSeconds (0.4f);
		this.enableBlocker ();

		Transform confirmBtn = dinoDlg.transform.Find ("OKButton");
		this.highlight (dinoIcon, -8f);
		this.highlight (confirmBtn, -8f);
		
		// The instruction follows the selection state each frame: pick a dino while nothing is
		// selected, then confirm. The loop ends only when the zoo actually holds a dino.
		while (true) {
			if( dinoDlg.selectedDino.Count > 0 )
			{
				this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins3-b-3"));
				this.clickPointer.position = confirmBtn.position + new Vector3 (0.15f, -0.6f, -0.1f);
				this.instructionPanel.position = this.clickPointer.position + Vector3.right * 1.6f;
			}
			else
			{
				this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins3-b-2"));
				this.clickPointer.position = dinoIcon.position + new Vector3 (0.15f, -1.1f, -0.1f);
				this.instructionPanel.position = this.clickPointer.position + Vector3.right * 1.6f;
			}

			if( targetZoo.dino != null )
				break;
			
			yield return null;
		}

		this.unHighlight (dinoIcon, confirmBtn);
		this.hideItems (this.clickPointer, this.instructionPanel);
	}

	/*****************************
v 1008 恐龍大增幅計畫 1-7
*****************************/
	private IEnumerator levelingDinoSequence() {
		Zoo targetZoo = this.tribalManager.zooManager.zoos.Find( x => x.positionID == 1 );
		Vector3 startingPos = new Vector3(ZooManager.getPositionX(1f), 2f, 0f);

		// When no window is open, as when the tutor resumes at this stage, Maya is hidden again
		// and the first zoo's dialog is opened before the cutscene.
		if (!this.windowManager.isShowing ()) {
			// Hide the Maya
			this.windowManager.hideNaviBars ();
			this.tribalManager.zooManager.dinoLab.transform.Find ("Watchtower/Maya").localPosition += Vector3.forward * 50f;
			this.windowManager.open ("houseDialogs", targetZoo);
			this.enableBlocker ();
			yield return new WaitForSeconds (1.6f);
		}

		yield return this.StartCoroutine (this.cutscenePlayer.play (this.dbManager.cutscenes ["Tutorial3-c-1"], new Vector3 (startingPos.x, 2.1f, -4f)));
		// Render the Zoo dialog
		ZooEditDialog zooDlg = this.windowManager.houseDialogs.zooEditDlg;
		UIButton levelingBtn = zooDlg.levelingBtn;

		this.enableBlocker ();
		this.highlight (levelingBtn.transform, -8f);

		this.clickPointer.position = levelingBtn.transform.position + new Vector3(0.5f, -0.56f, -1f);
		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins3-c-1") );
		this.instructionPanel.position = this.clickPointer.position + new Vector3(1.6f, 0f, 0f);
		
		while (true) {
			if( this.cameraCtrl.getLastObject() == levelingBtn.transform && 
			   (this.cameraCtrl.getLastEvent() == "OnTap" || this.cameraCtrl.getLastEvent() == "OnPressEnd" )
			   )
				break;
			
			yield return null;
		}

		this.unHighlight (levelingBtn.transform);
		this.hideItems (this.instructionPanel, this.clickPointer);
		yield return new WaitForSeconds(0.6f);

		yield return this.StartCoroutine (this.cutscenePlayer.play (this.dbManager.cutscenes ["Tutorial3-c-2"], new Vector3 (startingPos.x, 2.1f, -4f)));

		// This stage uses a blocker offset of -5.9, and the list item below is lifted to -5.95
		// rather than -8.
		this.enableBlocker (-5.9f);
		DinoLevelingDialog levelingDlg = this.windowManager.dinoDialogs.dinoLevelingDialog;

		UIButton exitLevelingBtn = levelingDlg.transform.Find("ButtonCancel").GetComponent<UIButton>();
		UIButton confirmBtn = levelingDlg.transform.Find("ConfirmButton").GetComponent<UIButton>();
		Transform tributeArea = levelingDlg.transform.Find("TributeDinoArea");
		DinoListDialog listDlg = this.windowManager.dinoDialogs.dinoListDialog;
		DinoListScrollAdder listDlgAdder = listDlg.transform.Find("ScrollField").GetComponent<DinoListScrollAdder>();
		UIButton confirmSelectBtn = listDlg.transform.Find("OKButton").GetComponent<UIButton>();

		// Only highlight the icon is not good enough => it can hardly distingush where the player should click
		this.highlight (tributeArea, -8f);
		this.clickPointer.position = levelingDlg.tributeDinoHint.transform.position + new Vector3(0.1f, -0.86f, -1f);

		// Tapping the tribute area is detected by the dino list dialog no longer hiding.
		while (true ) {
			if( !listDlg.isHiding() )
				break;
			yield return null;
		}

		this.unHighlight (tributeArea);
		listDlg.sortingOptionBtnPressed (3);

		this.highlight (listDlgAdder.items [0], -5.95f);
		this.clickPointer.position = listDlgAdder.items [0].position + new Vector3(0.15f, -1.1f, -0.1f);
		
		// The step waits for exactly one selected dino; selecting more keeps it waiting.
		while( true ) {
			if( listDlg.selectedDino.Count == 1 )
				break;
			yield return null;
		}

		this.unHighlight (listDlgAdder.items [0]);

		this.highlight (confirmSelectBtn.transform, -8f);
		this.clickPointer.position = confirmSelectBtn.transform.position + new Vector3(0.1f, -0.6f, -0.1f);

		// The leveling dialog showing again means the selection was confirmed.
		while( true ) {
			if( !levelingDlg.isHiding() )
				break;
			yield return null;
		}
		
		this.unHighlight (confirmSelectBtn.transform);

		// Prepare to leave
		this.highlight (confirmBtn.transform, -8f);
		this.clickPointer.position = confirmBtn.transform.position + new Vector3(0.5f, -0.56f, -1f);
		
		while (true) {
			if( this.cameraCtrl.getLastObject() == confirmBtn.transform && 
			   (this.cameraCtrl.getLastEvent() == "OnTap" || this.cameraCtrl.getLastEvent() == "OnPressEnd" )
			   )
				break;
			
			yield return null;
		}

		this.unHighlight (confirmBtn.transform);
		this.hideItems (this.clickPointer);
		// After the confirm tap, a 2 second wait plus the check for the leveling dialog being
		// visible come before the exit prompt.
		yield return new WaitForSeconds (2f);

		while( true ) {
			if( !levelingDlg.isHiding() )
				break;
			yield return null;
		}

		this.enableBlocker ();
		yield return new WaitForSeconds (0.6f);
		this.highlight (exitLevelingBtn.transform, -8f);

		this.clickPointer.position = exitLevelingBtn.transform.position + new Vector3(0.1f, -0.86f, -1f);
		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins3-c-2"));
		this.instructionPanel.position = this.clickPointer.position + new Vector3(-1.6f, 0f, 0f);

		while( true ) {
			if( !this.windowManager.isShowing() )
				break;
			yield return null;
		}

		this.unHighlight (exitLevelingBtn.transform);
		this.hideItems (this.clickPointer, this.instructionPanel);

		this.windowManager.hideNaviBars ();
		yield return this.StartCoroutine( this.cutscenePlayer.play( this.dbManager.cutscenes["Tutorial3-c-3"], new Vector3(startingPos.x, 2.1f, -4f) ) );
	}

	/*****************************
v 1009 前往冒險
*****************************/
	private IEnumerator gotoPvE1_1Sequence() {
		// Outside the PVE scene the player is led to combat. In PVE after arriving from SLG, stage
		// 1-1-1 is started; otherwise the return cutscene plays.
		if (SceneManager.GetActiveScene ().name != "PVE")
			yield return this.StartCoroutine (this.fromTutorial3eToPveSceneSequence());
		else if( LoadingScreen.prvScene == "SLG" )
			yield return this.StartCoroutine (this.startPvE1_1Sequence());
		else 
			yield return this.StartCoroutine (this.fromPve1_1ToSLGSequence());
	}

	private IEnumerator fromTutorial3eToPveSceneSequence() {
		this.windowManager.hideNaviBars();
		this.showStatusBar();

		// The slider panel is shown so its combat button can be highlighted.
		this.windowManager.naviBars.slgSliderPanel.show();

		this.enableBlocker();
		Transform combatBtn = this.windowManager.naviBars.slgSliderPanel.combatNaviBar.combatBtn.transform;
		this.highlight (combatBtn, -8f);
		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins3-d-1"));
		this.clickPointer.position = combatBtn.transform.position + new Vector3(0.15f, -0.5f, -0.1f);
		this.instructionPanel.position = this.clickPointer.position + Vector3.right * 1.6f;
		
		while (true) {
			if( this.cameraCtrl.getLastObject() == combatBtn && 
			   (this.cameraCtrl.getLastEvent() == "OnTap" || this.cameraCtrl.getLastEvent() == "OnPressEnd" )
			   )
				break;
			
			yield return null;
		}

		this.unHighlight (combatBtn);
		this.hideItems (this.clickPointer, this.instructionPanel);

		Transform PvEBtn = this.windowManager.pvpDialogs.combatModeSelectDialog.transform.Find ("PvEBtn");
		this.highlight (PvEBtn, -8f);
		this.enableBlocker ();

		while (true) {
			if( this.windowManager.isShowing() )
				break;
			yield return null;
		}

		yield return new WaitForSeconds (0.5f);
		this.clickPointer.position = PvEBtn.transform.position + new Vector3(0.15f, -0.8f, -0.1f);

		while (true) {
			if( this.cameraCtrl.getLastObject() == PvEBtn && 
			   (this.cameraCtrl.getLastEvent() == "OnTap" || this.cameraCtrl.getLastEvent() == "OnPressEnd" )
			   )
				break;
			
			yield return null;
		}

		this.unHighlight (PvEBtn);
		this.hideItems (this.clickPointer);

		// This branch never returns by itself, so start() does not advance progress or restart
		// from here.
		while( true )
			yield return null;
	}

	private IEnumerator startPvE1_1Sequence() {
		PvEcaveScene caveSceneRt = GameObject.Find ("PvEcaveScene").GetComponent<PvEcaveScene> ();

		// A zero-size mouse boundary and a snap to the origin hold the cave map in place during
		// the stage prompt.
		this.cameraCtrl.mouseBoundary = new Rect (0f, 0f, 0f, 0f);
		this.cameraCtrl.moveTo (Vector2.zero, true);

		this.showStatusBar ();
		caveSceneRt.pveNaviBar.hide ();

		this.enableBlocker ();
		// The target is the first button of the first map.
		Transform stageBtn = PvEcaveScene.getRuntime().GetComponent<PvEcaveScene>().maps [0].buttons [0].transform;
		this.highlight (stageBtn, -8f);

		this.instructionText.setText (this.dbManager.localeString ("tutorial", "ins3-d-2"));
		this.clickPointer.position = stageBtn.transform.position + new Vector3(0.15f, -0.8f, -0.1f);
		this.instructionPanel.position = this.clickPointer.position + Vector3.right * 1.6f;
		
		while (true) {
			if( this.cameraCtrl.getLastObject() == stageBtn && 
			   (this.cameraCtrl.getLastEvent() == "OnTap" || this.cameraCtrl.getLastEvent() == "OnPressEnd" )
			   )
				break;
			
			yield return null;
		}

		this.hideItems (this.clickPointer, this.instructionPanel);
		this.unHighlight (stageBtn);

		// The summary dialog is pushed 50 units along z and the exit trigger is set while the
		// cutscene plays; it is then moved back by the same 50 and opened for stage "1-1-1".
		this.windowManager.pveDialogs.pveStageSummaryDialog.transform.localPosition += Vector3.forward * 50f;
		this.windowManager.pveDialogs.exit.turnOn();

		yield return this.StartCoroutine( this.cutscenePlayer.play( this.dbManager.cutscenes["Cutscene1-1-1"], this.cameraCtrl.transform.position + new Vector3(0f, 0f, -4f) ) );


		this.enableBlocker();
		this.windowManager.pveDialogs.pveStageSummaryDialog.transform.localPosition += Vector3.back * 50f;
		this.windowManager.open ("pveDialogs", PvEDialogs.PvEDialogEntry.stageSummary, "1-1-1");

		yield return new WaitForSeconds (0.6f);

		Transform atkBtn = this.windowManager.pveDialogs.pveStageSummaryDialog.transform.Find ("Attack");
		this.highlight (atkBtn);
		
		this.clickPointer.position = atkBtn.transform.position + new Vector3(0.4f, -0.44f, -1f);

		while (true) {
			if( this.cameraCtrl.getLastObject() == atkBtn && 
			   (this.cameraCtrl.getLastEvent() == "OnTap" || this.cameraCtrl.getLastEvent() == "OnPressEnd" )
			   )
				break;
			
			yield return null;
		}

		this.hideItems (this.clickPointer);
		this.unHighlight (atkBtn);
		
		Transform confirmBtn = this.windowManager.pveDialogs.dinoSelectDialog.transform.Find ("OKButton");
		this.highlight (confirmBtn);
		
		this.clickPointer.position = confirmBtn.transform.position + new Vector3(-0.415f, -0.405f, -1f);
		
		while (true) {
			if( this.cameraCtrl.getLastObject() == confirmBtn && 
			   (this.cameraCtrl.getLastEvent() == "OnTap" || this.cameraCtrl.getLastEvent() == "OnPressEnd" )
			   )
				break;
			
			yield return null;
		}

		this.hideItems (this.clickPointer);
		this.unHighlight (confirmBtn);

		// After 10 seconds this returns, and start() then advances progress and calls hardRestart.
		yield return new WaitForSeconds (10f);
	}

	private IEnumerator fromPve1_1ToSLGSequence() {
		PvEcaveScene caveSceneRt = GameObject.Find ("PvEcaveScene").GetComponent<PvEcaveScene> ();
		
		this.cameraCtrl.mouseBoundary = new Rect (0f, 0f, 0f, 0f);
		this.cameraCtrl.moveTo (Vector2.zero, true);
		
		this.showStatusBar ();
		caveSceneRt.pveNaviBar.hide ();
		
		// After the cutscene the fader is reset to black before start() advances progress and
		// restarts.
		yield return this.StartCoroutine( this.cutscenePlayer.play( this.dbManager.cutscenes["TutorCutscene1-1-2a"], new Vector3(0f, 0f, -2f) ) );
		this.cameraCtrl.resetFaderToBlack ();
	}

	/*** HighLight Functions ***/
	private void highlight(Transform target, float zOverride = -8f) {
		// Only the first call for a transform stores its position, so highlighting twice keeps the
		// true original. For example, (3, 1, 0) becomes (3, 1, -8) and unHighlight returns it to
		// (3, 1, 0).
		if( !this.highlightNotes.ContainsKey(target) ) {
			this.highlightNotes.Add (target, target.position);
			Vector3 delta = target.position;
			delta.z = zOverride;
			target.position = delta;
		}
	}
	
	private void unHighlight(params Transform[] target) {
		foreach (Transform t in target) {
			// Transforms that were never highlighted are skipped. A highlighted one goes back to
			// its stored world position, which discards any move made in between.
			if( this.highlightNotes.ContainsKey(t) ) {
				t.position = this.highlightNotes [t];
				this.highlightNotes.Remove (t);
			}
		}
	}

	private void enableBlocker(float zOverride = -7.9f) {
		// The blocker sits at the camera's position offset along z by zOverride, so it must be
		// placed again whenever the camera moves.
		this.blocker.transform.position = this.cameraCtrl.transform.position + Vector3.forward * zOverride;
	}

	private void disableBlocker() {
		this.blocker.transform.position = new Vector3 (0f, 0f, 40f);
	}

	private void hideItems(params Transform[] target) {
		foreach (Transform t in target) {
			// Hiding keeps the objects active and only moves them to z 100; the next step shows
			// them by setting a position.
			t.position = new Vector3 (0f, 0f, 100f);
		}
	}

	private IEnumerator waitForClick () {
		while (true) {
			// A press has to start after the wait begins, because GetMouseButtonDown is true only
			// in the frame the button goes down; the release is then awaited, and the end of that
			// frame.
			if( Input.GetMouseButtonDown(0) )
				break;
			yield return null;
		}
		while (true) {
			if( Input.GetMouseButtonUp(0) )
				break;
			yield return null;
		}
		yield return new WaitForEndOfFrame ();
	}
}
