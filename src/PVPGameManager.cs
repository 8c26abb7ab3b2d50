using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a PvP raid scene. It collects the units, then ticks every actor once per game frame
/// (gameFrame frames a second) while the step is GamePlay and the game is not paused, runs the
/// buff events of the frame and checks for the end: the dino down means a loss, every house
/// down a win, and running out of time a loss. At the end it fills gameResultInfo and shows the
/// result dialog, which brings the player back to the village through backToSLG. A PvE-mode battle
/// fights a story stage (DatabaseManager.setPvEBattle): its end scores the stage's challenges into
/// stars (pveStarLevel, -1 for a loss), tells the server and records the stage's progress before
/// the result dialog shows; backToSLG then leads back to the cave, which applies the result, and
/// retry applies it and fights the stage again.
/// </summary>
public class PVPGameManager : MonoBehaviour
{
	public enum PVPGameStep
	{
		GamePrepare = 0,
		GameStart = 1,
		GameCountDown = 2,
		GamePlay = 3,
		GameOver = 4,
		GameOverShow = 5,
		GameEnd = 6,
		GameQuit = 7
	}

	public const float gameFrame = 30f;
	private static PVPGameManager currentRuntime;

	public PVPGameStep gameStep = PVPGameStep.GamePrepare;
	public int gamePlayFrame { get; private set; }
	public bool pause = false;
	/// <summary>
	/// Seed of the battle's dice: the replay's seed when watching one, else a new one.
	/// </summary>
	private int battleSeed = -1;
	/// <summary>
	/// Whether the retreat button may end the battle (the tutorial turns it off).
	/// </summary>
	public bool closeButtonUse = true;
	public float maxPlayGameTime = 180f;
	public float playGameTime { get; private set; }

	public CameraControl cameraCtrl;
	public PVPDinoCreateManager pvpDinoCreateManager;
	public PVPHouseCreateManger pvpHouseCreateManger;
	public PVPProjectileCreateManager pvpProjectileCreateManager;
	public PVPSoldierCreateManager pvpSoldierCreateManager;
	public PVEScorerController scorer = new PVEScorerController();

	/// <summary>
	/// The attacker's dino object.
	/// </summary>
	public GameObject dino;
	/// <summary>
	/// Soldier troops taken into the battle (null when a slot was empty).
	/// </summary>
	public SoldierInfoObject soldier_01;
	public SoldierInfoObject soldier_02;

	public GameResultInfo gameResultInfo = new GameResultInfo();
	/// <summary>A won stage's stars (its challenges met); -1 for a loss or outside PvE.</summary>
	public int pveStarLevel = -1;
	private int robbedCoin;
	private DatabaseManager dbManager;

	public static PVPGameManager getRuntime()
	{
		return currentRuntime;
	}

	/// <summary>What the camera rig held before the battle.</summary>
	private List<Transform> rigParts = new List<Transform>();

	void Awake()
	{
		currentRuntime = this;
		GameObject pivot = GameObject.Find("CameraPivot");
		if (pivot != null) {
			rigParts.AddRange(pivot.GetComponentsInChildren<Transform>(true));
		}
	}

	/// <summary>
	/// The camera rig outlives the scene: what the battle put on it (the skill bar, the tutorial's
	/// blocker and talk bubble) leaves with it.
	/// </summary>
	void OnDestroy()
	{
		if (currentRuntime == this) {
			currentRuntime = null;
		}
		GameObject pivot = GameObject.Find("CameraPivot");
		if (pivot != null) {
			foreach (Transform part in pivot.GetComponentsInChildren<Transform>(true)) {
				if (!rigParts.Contains(part)) {
					Destroy(part.gameObject);
				}
			}
		}
	}

	void Start()
	{
		dbManager = DatabaseManager.getRuntime();
		gamePlayFrame = 0;
		playGameTime = maxPlayGameTime;
		GameObject pivot = GameObject.Find("CameraPivot");
		if (pivot != null) {
			cameraCtrl = pivot.GetComponent<CameraControl>();
		}
		if (pvpDinoCreateManager == null) {
			pvpDinoCreateManager = gameObject.AddComponent<PVPDinoCreateManager>();
		}
		if (pvpHouseCreateManger == null) {
			pvpHouseCreateManger = gameObject.AddComponent<PVPHouseCreateManger>();
		}
		if (pvpProjectileCreateManager == null) {
			pvpProjectileCreateManager = gameObject.AddComponent<PVPProjectileCreateManager>();
		}
		if (pvpSoldierCreateManager == null) {
			pvpSoldierCreateManager = gameObject.AddComponent<PVPSoldierCreateManager>();
		}
		PVPEnvironment.reset(gamePlaySeed(), 0);
		// The tutorial's first fight (its stage 1009) teaches the auto-combat switch.
		if (isPvE() && dbManager.missionCenter.getTutorialStage() == (int)TutorialMissionIDs.gotoPvE1_1) {
			gameObject.AddComponent<PVPaiTutorialController>().initiailze(this);
		}
		StartCoroutine(gameStepCheck());
	}

	IEnumerator gameStepCheck()
	{
		gameStep = PVPGameStep.GamePrepare;
		yield return null;
		pvpHouseCreateManger.collectHouses();
		pvpDinoCreateManager.collectDino();
		PVPEnvironment.reset(gamePlaySeed(), pvpHouseCreateManger.getHouseCount());
		pvpHouseCreateManger.registerHouses();
		pvpDinoCreateManager.registerDino();
		if (pvpDinoCreateManager.pvpDino != null) {
			dino = pvpDinoCreateManager.pvpDino.gameObject;
		}
		SoldierInfoObject[] troops = pvpSoldierCreateManager.createSoldiers(dino != null ? dino.GetComponent<Dino>() : null, attackerTribe());
		soldier_01 = troops[0];
		soldier_02 = troops[1];
		yield return StartCoroutine(connectServer());

		gameStep = PVPGameStep.GameStart;
		yield return null;
		gameStep = PVPGameStep.GameCountDown;
		yield return null;
		gameStep = PVPGameStep.GamePlay;
		while (gameStep == PVPGameStep.GamePlay) {
			yield return null;
		}
		yield return null;
		if (isPvE()) {
			yield return StartCoroutine(dbManager.endPvE(dbManager.pveStage, gameResultInfo.gameResult ? 1 : 2, pveStarLevel));
			dbManager.recordPvEStage(pveStarLevel);
		}
		gameStep = PVPGameStep.GameOverShow;
		BattleResultDialog resultDialog = FindObjectOfType<BattleResultDialog>();
		if (resultDialog != null) {
			resultDialog.gameStepUse(gameStep);
		}
	}

	/// <summary>
	/// Tells the server the battle starts: a friend battle, or an attack with the stamina each troop
	/// spends. A replay, a practice or a battle without a match sends nothing.
	/// </summary>
	IEnumerator connectServer()
	{
		PvPSetInfoObject pvpSet = dbManager != null ? dbManager.pvpSetInfoObject : null;
		if (pvpSet == null || pvpSet.pvpMode == PvpModeSet.replay || pvpSet.pvpMode == PvpModeSet.practice) {
			yield break;
		}
		Dino dinoData = dino != null ? dino.GetComponent<Dino>() : null;
		int dinoID = dinoData != null ? dinoData.id : -1;
		if (pvpSet.pvpMode == PvpModeSet.vsfriend) {
			yield return StartCoroutine(dbManager.startFriendPvP(dinoID));
		} else {
			List<int> staminaCosts = new List<int>();
			if (soldier_01 != null && pvpSet.soldier1StaminaChoice != null) {
				staminaCosts.Add(pvpSet.soldier1StaminaChoice.stamina);
			}
			if (soldier_02 != null && pvpSet.soldier2StaminaChoice != null) {
				staminaCosts.Add(pvpSet.soldier2StaminaChoice.stamina);
			}
			yield return StartCoroutine(dbManager.startPvP(dinoID, staminaCosts));
		}
	}

	private bool isPvE()
	{
		return dbManager != null && dbManager.pvpSetInfoObject != null && dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.PvE;
	}

	/// <summary>
	/// The attacking tribe: the replay's attacker when watching one, else the player's.
	/// </summary>
	private TribalInfoObject attackerTribe()
	{
		if (dbManager == null) {
			return null;
		}
		bool replay = dbManager.pvpSetInfoObject != null && dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.replay && dbManager.replayInfo != null;
		return replay ? dbManager.replayInfo.offensiveInfo : dbManager.tribeInfo;
	}

	private int gamePlaySeed()
	{
		if (battleSeed < 0) {
			battleSeed = (dbManager != null && dbManager.replayInfo != null && dbManager.replayInfo.randomSeed >= 0) ?
				dbManager.replayInfo.randomSeed : Random.Range(0, int.MaxValue);
		}
		return battleSeed;
	}

	void Update()
	{
		if (gameStep != PVPGameStep.GamePlay || pause) {
			return;
		}
		pvpSoldierCreateManager.updateTargets();
		List<PVPActor> actors = new List<PVPActor>(PVPEnvironment.getActors());
		for (int i = 0; i < actors.Count; i++) {
			if (actors[i] != null) {
				actors[i].onGamePlayUpDate(gamePlayFrame);
			}
		}
		BtEventManager.getRuntime().excuteEvents();
		gamePlayFrame++;
		playGameTime = Mathf.Max(maxPlayGameTime - gamePlayFrame / gameFrame, 0f);
		checkGameOver();
	}

	/// <summary>
	/// The dino down or the time out loses, every house down wins.
	/// </summary>
	private void checkGameOver()
	{
		PVPDino pvpDino = pvpDinoCreateManager.pvpDino;
		if (pvpDino != null && (pvpDino.state == PVPDino.AttackerState.dead || pvpDino.state == PVPDino.AttackerState.fail)) {
			setGameOver(false);
		} else if (pvpHouseCreateManger.getHouseCount() > 0 && pvpHouseCreateManger.getStandingHouseCount() == 0) {
			setGameOver(true);
		} else if (playGameTime <= 0) {
			setGameOver(false);
		}
	}

	/// <summary>
	/// Ends the battle (also used by the retreat button with a loss).
	/// </summary>
	public void setGameOver(bool isWin)
	{
		if (gameStep != PVPGameStep.GamePlay) {
			return;
		}
		gameStep = PVPGameStep.GameOver;
		List<PVPActor> actors = new List<PVPActor>(PVPEnvironment.getActors());
		for (int i = 0; i < actors.Count; i++) {
			Soldier soldier = actors[i] as Soldier;
			if (soldier == null) {
				continue;
			}
			if (isWin) {
				soldier.setVictory();
			} else {
				soldier.setFail();
			}
		}
		setGameResultInfo(isWin);
	}

	private void setGameResultInfo(bool isWin)
	{
		gameResultInfo.gameResult = isWin;
		gameResultInfo.coin = robbedCoin;
		PvPSetInfoObject pvpSet = dbManager != null ? dbManager.pvpSetInfoObject : null;
		if (pvpSet != null) {
			gameResultInfo.rank = isWin ? pvpSet.winStandingsPoint : pvpSet.loseStandingsPoint;
			gameResultInfo.exp = isWin ? pvpSet.winExp : pvpSet.loseExp;
			gameResultInfo.coin = Mathf.Min(robbedCoin, pvpSet.maxCoin);
			gameResultInfo.isPlus = pvpSet.isPlus;
			gameResultInfo.passGifts = new List<ItemInfoObject>(isWin ? pvpSet.winRewards : pvpSet.lossRewards);
			gameResultInfo.plasGifts = new List<ItemInfoObject>(isWin ? pvpSet.extraWinRewards : pvpSet.extraLossRewards);
			gameResultInfo.houseCoin = new List<PvPHouseCoinInfoObject>(pvpSet.houseCoin);
		}
		PVPDino pvpDino = pvpDinoCreateManager.pvpDino;
		if (pvpDino != null) {
			gameResultInfo.dinoHP = pvpDino.getHPRatio();
		}
		if (isPvE()) {
			// A stage's extra gifts are its first-time gifts.
			gameResultInfo.firstTimeGifts = gameResultInfo.plasGifts;
			gameResultInfo.plasGifts = new List<ItemInfoObject>();
			upDaterScoreTarget(PVEScorerController.ChallengeType.TimeChallenge, Mathf.CeilToInt(maxPlayGameTime - playGameTime));
			upDaterScoreTarget(PVEScorerController.ChallengeType.HouseChallenge, pvpHouseCreateManger.getHouseCount() - pvpHouseCreateManger.getStandingHouseCount());
			upDaterScoreTarget(PVEScorerController.ChallengeType.DinoHPChallenge, Mathf.RoundToInt(gameResultInfo.dinoHP * 100));
			PvEStageStaticInfoObject stage = dbManager.getPvEStage(dbManager.pveStage);
			pveStarLevel = isWin && stage != null ? scorer.starLevel(stage.challenges) : -1;
		}
	}

	public void addRobbedCoin(int coin)
	{
		robbedCoin += Mathf.Max(coin, 0);
	}

	public void upDaterScoreTarget(PVEScorerController.ChallengeType type, int value)
	{
		scorer.addScore(type, value);
	}

	/// <summary>
	/// A tap on the battle's close button ends it as a loss, unless the close button is off; a
	/// replay's, whose result never shows, leads back at once.
	/// </summary>
	public void closeButtonTap(GameObject go)
	{
		if (dbManager.pvpSetInfoObject != null && dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.replay) {
			backToSLG(go);
		} else if (closeButtonUse) {
			setGameOver(false);
		}
	}

	/// <summary>
	/// Leaves the battle for the village (a nation war battle for the war's map, a story stage's for
	/// the cave), handing it the result, the fought dino and the gifts the result dialog showed (the
	/// plus gifts when they were bought), which that scene applies on its start. A replay only shows
	/// a raid: the village has nothing of it to apply.
	/// </summary>
	public void backToSLG(GameObject go)
	{
		gameStep = PVPGameStep.GameEnd;
		PvpModeSet mode = dbManager.pvpSetInfoObject.pvpMode;
		dbManager.combatResult = mode == PvpModeSet.replay ? null : combatResult();
		dbManager.enemyTribeInfo = null;
		LoadingScreen.loadNextScene(isPvE() ? "PVE" : mode == PvpModeSet.nationWar ? "NationWar" : "SLG");
	}

	/// <summary>
	/// Fights the PvE stage again with the same dino, once this fight's result is applied; a PvE fight
	/// with no stage (the bench's Quick Start) is fought again as it was set.
	/// </summary>
	public void retry(GameObject go)
	{
		gameStep = PVPGameStep.GameEnd;
		PvPSetInfoObject set = dbManager.pvpSetInfoObject;
		dbManager.combatResult = combatResult();
		dbManager.handleCombatResult();
		if (!dbManager.setPvEBattle(dbManager.pveStage, dbManager.tribeInfo.dinos[0].id)) {
			dbManager.pvpSetInfoObject = set;
		}
		LoadingScreen.loadNextScene("PVPTest");
	}

	/// <summary>
	/// What the battle gave: its result (1 won, 2 lost), the fought dino, a stage's stars, the gifts
	/// (a stage's first-time ones too, the plus gifts when they were bought) and soul bones.
	/// </summary>
	private CombatResultInfoObject combatResult()
	{
		CombatResultInfoObject result = new CombatResultInfoObject();
		result.result = gameResultInfo.gameResult ? 1 : 2;
		result.dinoID = dino.GetComponent<Dino>().id;
		result.pveStarLevel = pveStarLevel;
		result.passGifts.AddRange(gameResultInfo.passGifts);
		result.passGifts.AddRange(gameResultInfo.firstTimeGifts);
		if (gameResultInfo.isPlus) {
			result.passGifts.AddRange(gameResultInfo.plasGifts);
		}
		result.soulBoneGift.AddRange(gameResultInfo.soulBoneInfos);
		return result;
	}
}
