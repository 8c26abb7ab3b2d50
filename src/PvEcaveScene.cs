using UnityEngine;

/// <summary>
/// The PvE (cave) scene's root, on the "PvEcaveScene" object: its own navigation bars, which the
/// dialogs hide and show there instead of the village's, and the stage maps with their buttons. A
/// stage button, named by its stage id ("1-1-1"), opens that stage's summary while the stage is
/// cleared or the next to clear (the tribe's pveProgress), and its "Stars" shows a cleared stage's
/// stars; a fight confirmed there is set up and fought in the PvP scene, whose result the cave
/// applies when it starts again. The bars' return button
/// goes back to the village. The scene's cutscene player stands under it, and a tribe that
/// has not ended the first-play tutorial goes on with it here.
/// </summary>
public class PvEcaveScene : MonoBehaviour
{
	/// <summary>A stage map: the buttons of its stages in order.</summary>
	[System.Serializable]
	public class StageMap
	{
		public UIButton[] buttons = new UIButton[0];
	}

	public NaviBars pveNaviBar;
	public StageMap[] maps = new StageMap[0];

	/// <summary>The scene's PvEcaveScene; null outside the PvE scene.</summary>
	public static PvEcaveScene getRuntime()
	{
		GameObject go = GameObject.Find("PvEcaveScene");
		return go == null ? null : go.GetComponent<PvEcaveScene>();
	}

	void Awake()
	{
		if (pveNaviBar == null) {
			pveNaviBar = GetComponentInChildren<NaviBars>(true);
		}
	}

	private WindowManager windowManager;
	private DatabaseManager dbManager;

	void Start()
	{
		windowManager = WindowManager.getRuntime();
		dbManager = DatabaseManager.getRuntime();
		windowManager.initialize();
		Transform player = Instantiate(Resources.Load<Transform>("PvE/CutscenePlayer"));
		player.parent = transform;
		player.GetComponent<CutscenePlayer>().initialize(windowManager);

		// Back from a stage's fight, its result reaches the tribe.
		if (dbManager.combatResult != null) {
			dbManager.handleCombatResult();
		}
		int nextStage = new Stage(dbManager.tribeInfo.pveProgress).index;
		foreach (StageMap map in maps) {
			foreach (UIButton button in map.buttons) {
				string stageId = button.name;
				button.enabled = new Stage(stageId).index <= nextStage;
				int progress = dbManager.getPvEProgress(stageId);
				button.transform.Find("Stars").GetComponent<TextMeshEx>().setText(new string('*', Mathf.Max(progress - 1, 0)));
				UIEventListener listener = button.GetComponent<UIEventListener>();
				listener.OnTapDelegateList += go => windowManager.open("pveDialogs", PvEDialogs.PvEDialogEntry.stageSummary, stageId);
			}
		}

		UIEventListener back = pveNaviBar.transform.Find("ReturnButton").GetComponent<UIEventListener>();
		back.OnTapDelegateList += go => LoadingScreen.loadNextScene("SLG");

		TutorialTutor.resume();
	}

	/// <summary>A confirmed fight is set up once, and fought when its stage has settings.</summary>
	void Update()
	{
		PvEDialogs dialogs = windowManager.pveDialogs;
		if (!dialogs.attack.isOn()) {
			return;
		}
		dialogs.attack.reset();
		if (dbManager.setPvEBattle(dialogs.selectedStage, dialogs.selectedDino)) {
			LoadingScreen.loadNextScene("PVPTest");
		}
	}
}
