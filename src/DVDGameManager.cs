/*
 * Runs one arena duel between the attacking (offensive) dino and the enemy (defence) dino, from
 * scene setup to the result screen. The gameStepCheck coroutine walks gameStep through the
 * DVDGameStep values in order: prepare, music, server start, map, dinos, countdown, play, result
 * upload, game-over show. Each frame, Update passes the current step to every registered listener
 * and ticks the three battle-point animation controllers. During play, a loop advances a
 * fixed-step clock, drives dinos and effects, and runs a five-dice cycle per side whose faces
 * become buffs, energy and healing through animation callbacks. The outcome and rewards gather in
 * gameResultInfo, which backToSLG hands to DatabaseManager before loading the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DVDGameManager : MonoBehaviour
{
    /// <summary>
    /// Default cooldown in seconds between dice rolls; gamePrepareSet copies it into both
    /// offensiveDiceCDTime and defenceDiceCDTime.
    /// </summary>
    public static readonly float originalDiceCDTime = 6f;
    /// <summary>
    /// Cached instance returned by getRuntime; it is filled on the first successful lookup and
    /// reused afterwards.
    /// </summary>
    private static DVDGameManager currentRuntime;
    private DatabaseManager dbManager;
    public CameraControl cameraCtrl;

    public DVDGameManager.DVDGameStep gameStep;
    /// <summary>
    /// Assumed frames per second. The countdown and the play clock subtract 1/gameFrame per frame
    /// instead of using real elapsed time, so at 30 one second of game time is 30 rendered frames.
    /// </summary>
    public static float gameFrame = 30f;

    public TribalManager tribalManager;
    public DVDDinoCreateManager dinoCreateManager;
    public BattleEffectCreateManager effectCreateManager;
    public DVDEnvironment environment;
    public DVDUIController uiController;

    /// <summary>
    /// Polled in Update with the current gameStep. A listener is dropped once it reports itself
    /// useless or throws.
    /// </summary>
    public List<DVDGameStepListener> gameStepListeners = new List<DVDGameStepListener>();

    /// <summary>
    /// Stays 0 until gameOverCheck decides. It is 1 when the offensive dino wins and 2 when the
    /// defence dino wins; the later reward, animation and SFX choices all branch on it.
    /// </summary>
    public int gameResult;

    public bool pause = false;

    /// <summary>
    /// Five faces per side, allocated in dvdDiceInit when play begins. Every entry must be one of
    /// the four real faces (0..3), because getDiceResult uses the face value as an array index.
    /// </summary>
    public DVDGameManager.DVDDicePointType[] offensiveDices;
    public DVDGameManager.DVDDicePointType[] defenceDices;
    /// <summary>
    /// One slot per offensive die, reset to 0 on every offensive roll.
    /// </summary>
    public int[] offensiveDicesChangeList;

    /// <summary>
    /// Set by setNextDicesList and consumed by the next roll of that side, which then keeps the
    /// preset faces instead of rolling randomly.
    /// </summary>
    private bool nextOffensiveDicesIsSet = false;
    private bool nextDefenceDicesIsSet = false;

    /// <summary>
    /// Offensive timer counts up to offensiveDiceCDTime; defence timer counts up to
    /// defenceDiceCDTime. Both advance by Time.deltaTime, unlike the fixed-step play clock.
    /// </summary>
    private float offensiveDicesTimer = 0f;
    private float defenceDicesTimer = 0f;
    public float defenceDiceCDTime;
    public float offensiveDiceCDTime;

    /// <summary>
    /// offensiveBattleEvent plays after the player commits a reroll, and its callback applies the
    /// offensive dice. defenceBattleEvent plays after the AI roll. offensiveDiceChoseEvent times
    /// the player's choice window.
    /// </summary>
    public DVDDinoBattlePointAnimationController offensiveBattleEvent = new DVDDinoBattlePointAnimationController();
    public DVDDinoBattlePointAnimationController defenceBattleEvent = new DVDDinoBattlePointAnimationController();
    public DVDDinoBattlePointAnimationController offensiveDiceChoseEvent = new DVDDinoBattlePointAnimationController();
    public float waiteToChoseDiceTime = 10f;

    /// <summary>
    /// Tri-state cache for isInWaterWoald: -1 not yet computed, 1 true, 2 false.
    /// </summary>
    private int _isInWaterWoald = -1;

    /// <summary>
    /// Random extra delay before the AI uses its dice once its cooldown is full; while it is above
    /// 0 the defence cooldown timer does not advance.
    /// </summary>
    private float defenceDicesUseTimer = 0f;
    private bool isNeedToThink = false;
    private bool noDiceUse = false;

    /// <summary>
    /// When false, the defence side rolls as soon as its cooldown fills, with no 2–4 second delay.
    /// </summary>
    public bool isUseDefenceDicesUseTimer = true;

    public bool isInWaterWoald
    {
        get
        {
            // Computed once, on first read, from the attacker dino picked by arenaAttackerDinoId;
            // later reads return the cached answer.
            if (_isInWaterWoald == -1)
            {
                _isInWaterWoald = checkInWaterWold(dvdOffensiveInfoTribalInfo.dinos.Find(x => x.id == dvdOffensiveInfoTribalInfo.arenaAttackerDinoId));
            }
            return _isInWaterWoald == 1 ? true : false;
        }
    }

    private int checkInWaterWold(DinoDynamicInfoObject dino)
    {
        // Returns 1 only when the dino's static settings have dinoZooType 4; every other type maps
        // to 2, so the cache never goes back to -1.
        if (DatabaseManager.getRuntime().dinoSettings[dino.staticDataID].dinoZooType == 4)
        {
            return 1;
        }
        else
        {
            return 2;
        }
    }

    public static DVDGameManager getRuntime()
    {
        // Lazy lookup of the GameObject named "Manager". If it is absent, this returns null and
        // tries again on the next call.
        if (currentRuntime == null)
        {
            GameObject manager = GameObject.Find("Manager");
            if (manager != null)
            {
                currentRuntime = manager.GetComponent<DVDGameManager>();
            }
        }

        return currentRuntime;
    }

    #region "Server Info"
    private TribalInfoObject _dvdOffensiveInfoTribalInfo;
    public TribalInfoObject dvdOffensiveInfoTribalInfo
    {
        get
        {
            // Wraps DatabaseManager's tribeInfo on first read and then keeps returning that same
            // wrapper for this manager's lifetime.
            if (_dvdOffensiveInfoTribalInfo == null)
            {
                _dvdOffensiveInfoTribalInfo = new TribalInfoObject(DatabaseManager.getRuntime().tribeInfo);
            }
            return _dvdOffensiveInfoTribalInfo;
        }
    }

    private TribalInfoObject _dvdDefenceInfoTribalInfo;
    public TribalInfoObject dvdDefenceInfoTribalInfo
    {
        get
        {
            // Same lazy pattern for the enemy side, built from enemyTribeInfo.
            if (_dvdDefenceInfoTribalInfo == null)
            {
                _dvdDefenceInfoTribalInfo = new TribalInfoObject(DatabaseManager.getRuntime().enemyTribeInfo);
            }

            return _dvdDefenceInfoTribalInfo;
        }
    }

    private GuildSummaryInfoObject _pvpOffensiveGuildSummaryInfoObject;
    public GuildSummaryInfoObject pvpOffensiveGuildSummaryInfoObject
    {
        get
        {
            // Guild summaries follow the same build-once pattern, from guildSummary and
            // enemyGuildSummary.
            if (_pvpOffensiveGuildSummaryInfoObject == null)
            {
                _pvpOffensiveGuildSummaryInfoObject = new GuildSummaryInfoObject(DatabaseManager.getRuntime().guildSummary);
            }
            return _pvpOffensiveGuildSummaryInfoObject;
        }
    }

    private GuildSummaryInfoObject _pvpDefenceGuildSummaryInfoObject;
    public GuildSummaryInfoObject pvpDefenceGuildSummaryInfoObject
    {
        get
        {
            if (_pvpDefenceGuildSummaryInfoObject == null)
            {
                _pvpDefenceGuildSummaryInfoObject = new GuildSummaryInfoObject(DatabaseManager.getRuntime().enemyGuildSummary);
            }
            return _pvpDefenceGuildSummaryInfoObject;
        }
    }

    private List<int> _randomList = new List<int>();
    public List<int> randomList
    {
        get
        {
            return _randomList;
        }
    }

    private int randomPick = 0;
    /// <summary>
    /// Hands out the pre-made list in order and wraps with modulo. With the 300 values from
    /// makeRandomList, the 301st call returns the first value again.
    /// </summary>
    public int getRandomNumber()
    {
        int result = randomList[randomPick % randomList.Count];
        randomPick++;
        return result;
    }

    private void makeRandomList()
    {
        // Unity's integer Random.Range excludes its upper bound, so each of the 300 entries is
        // between 1 and 99.
        for (int i = 0; i < 300; i++)
        {
            int randomValue = UnityEngine.Random.Range(1, 100);
            _randomList.Add(randomValue);
        }
    }

    /// <summary>
    /// Appends rather than replaces, so values added here follow any already in the list.
    /// </summary>
    private void makeRandomList(List<int> list)
    {
        _randomList.AddRange(list);
    }

    #endregion

    #region "Game Play"
    public int gamePlayFrame { get; private set; }

    /// <summary>
    /// Starts at 4 and is counted down in onGameCountDown by 1/gameFrame per frame, i.e. about 120
    /// frames at 30.
    /// </summary>
    private float _countDownTimer = 4;
    public float countDownTimer
    {
        get
        {
            return _countDownTimer;
        }

        set
        {
            _countDownTimer = value;
        }
    }

    public float maxPlayGameTime = 120f;
    /// <summary>
    /// Remaining play time. It decreases only on frames with no skill or battle-point animation, so
    /// pauses for those animations do not consume it.
    /// </summary>
    private float _playGameTime = 120;
    public float playGameTime
    {
        get
        {
            return _playGameTime;
        }

        set
        {
            _playGameTime = value;
        }
    }
    #endregion

    void Start()
    {
        // Fills the fields used later by the coroutines, then resets the frame counter and clock
        // to their start values.
        dbManager = DatabaseManager.getRuntime();
        gamePlayFrame = 0;

        _playGameTime = maxPlayGameTime;
        gameStep = DVDGameManager.DVDGameStep.GamePrepare;

        makeRandomList();

        //set all
        cameraCtrl = GameObject.Find("CameraPivot").GetComponent<CameraControl>();
        cameraCtrl.initialize();
        cameraCtrl.mouseLock = true;

        cameraCtrl.resetFaderToBlack();

        // The environment must exist before the coroutine starts, because StartCoroutine runs
        // gameStepCheck up to its first yield at once, and gamePrepareSet passes this environment
        // to DvdConst.
        this.environment = new DVDEnvironment();

        // Started by name so that OnApplicationFocus can stop it with
        // StopCoroutine("gameStepCheck").
        StartCoroutine("gameStepCheck");
    }

    void Update()
    {
        // The index steps back after a removal so the listener that slides into the freed slot is
        // not skipped.
        for (int listenerIndex = 0; listenerIndex < gameStepListeners.Count; listenerIndex++)
        {
            try
            {
                DVDGameStepListener listener = gameStepListeners[listenerIndex];
                listener.checkGameStepToUse(gameStep);
                if (listener.isListenerUseless())
                {
                    gameStepListeners.Remove(listener);
                    listenerIndex--;
                }
            }
            catch
            {
                // A listener that throws is removed by index, and the exception is not rethrown.
                gameStepListeners.RemoveAt(listenerIndex);
                listenerIndex--;
            }
        }

        // The battle-point controllers are ticked here, every frame, independently of the play
        // loop that checks their isOnBattleEventAnimation flags.
        offensiveBattleEvent.onUpDate();
        defenceBattleEvent.onUpDate();
        offensiveDiceChoseEvent.onUpDate();
    }

    /// <summary>
    /// Each phase runs to completion before the next begins, because each nested coroutine is
    /// awaited. The bare yields between step changes let at least one Update pass the newly set
    /// step to listeners before it changes again.
    /// </summary>
    IEnumerator gameStepCheck()
    {
        //init part
        gamePrepareSet();
        yield return StartCoroutine(backgroundMusicSet());
        yield return StartCoroutine(connectServer());

        yield return StartCoroutine(createMap());
        yield return StartCoroutine(createDino());

        //Game Play
        gameStep = DVDGameManager.DVDGameStep.GameStart;
        yield return null;

        gameStep = DVDGameManager.DVDGameStep.GameCountDown;
        // The countdown clock only starts after the camera has faded in from the black set in
        // Start.
        yield return StartCoroutine(cameraCtrl.fadeIn());

        yield return StartCoroutine(onGameCountDown());

        yield return null;
        gameStep = DVDGameManager.DVDGameStep.GamePlay;
        yield return StartCoroutine(onGamePlay());

        //Game over
        yield return null;
        gameStep = DVDGameManager.DVDGameStep.GameOver;
        // Must follow onGamePlay, which calls setGameResultInfo; the upload reads gameResult and
        // the soul bone list filled there.
        yield return StartCoroutine(sendResultToServer());
        yield return StartCoroutine(checkGameOverShow());

        yield return null;
        gameStep = DVDGameManager.DVDGameStep.GameOverShow;
        // The filter strength used here, -4, is the same one backToGame uses.
        cameraCtrl.showFilter(-4);

        yield return null;
        gameStep = DVDGameManager.DVDGameStep.GameEnd;

        yield return null;
    }

    IEnumerator connectServer()
    {
        // Without arena setup data the server start is skipped entirely, and the match runs from
        // local data.
        if (DatabaseManager.getRuntime().arenaSetInfoObject == null)
        {
            yield break;
        }
        SystemDialog.showConnectingSplash(0.1f);
        //伺服器連結
        yield return StartCoroutine(DatabaseManager.getRuntime().startArena());
        SystemDialog.hideConnectingSplash();
    }

    IEnumerator sendResultToServer()
    {
        if (DatabaseManager.getRuntime().arenaSetInfoObject == null)
        {
            yield break;
        }
        SystemDialog.showConnectingSplash(0.1f);
        //伺服器連結
        string debugLog = "Dino Atk : " + dinoCreateManager.offensiveDino.dps;
        // Reports gameResult (1 or 2) with a short text holding the attacker's dps.
        yield return StartCoroutine(DatabaseManager.getRuntime().endArena(gameResult, debugLog));

        // Reward entries routed into soulBones by setGameResultInfo are sent as a list of type
        // ids. The callback refills soulBoneInfo, which backToSLG later passes on as soulBoneGift.
        if (gameResultInfo.soulBones.Count != 0)
        {
            int[] soulBoneIDs = new int[gameResultInfo.soulBones.Count];

            for (int i = 0; i < gameResultInfo.soulBones.Count; i++)
            {
                soulBoneIDs[i] = gameResultInfo.soulBones[i].type;
            }
            gameResultInfo.soulBoneInfo.Clear();
            System.Action<SoulBoneInfoObject[]> callBack = delegate (SoulBoneInfoObject[] a)
            {
                gameResultInfo.soulBoneInfo.AddRange(a);
            };

            yield return StartCoroutine(DatabaseManager.getRuntime().convertSoulBone(soulBoneIDs, callBack));
        }

        SystemDialog.hideConnectingSplash();
    }

    IEnumerator createMap()
    {
        // The map uses a fresh TribalInfoObject whose only set value is background 5, together
        // with the attacker tribe's background id. The TribalManager the creator produces arrives
        // through the callback.
        TribalInfoObject wildArea = new TribalInfoObject();
        wildArea.photoID_Background = 5;

        TribeCreator.InstantiateOption option = TribeCreator.InstantiateOption.DVD;
        yield return gameObject.AddComponent<TribeCreator>().create(wildArea, new GuildSummaryInfoObject(), option, dvdOffensiveInfoTribalInfo.photoID_Background, delegate (TribalManager m) { tribalManager = m; });
    }

    void gamePrepareSet()
    {
        effectCreateManager = BattleEffectCreateManager.getRuntime();
        DvdConst.getRuntime().setAgent(environment);

        // The tutorial component is added only while the mission with groupID 544 exists and is
        // unfinished.
        MissionDynamicInfoObject dvdMission = dbManager.missionCenter.missions.Find(x => x.groupID == 544);
        if (dvdMission != null && dvdMission.finished == false)
        {
            DVDTutorialController tutorial = gameObject.AddComponent<DVDTutorialController>();
            tutorial.initiailze(this);
        }

        // Both sides start from the default cooldown; later calls to setDiceCDTime can change
        // either one independently.
        setDiceCDTime(originalDiceCDTime, true);
        setDiceCDTime(originalDiceCDTime, false);
    }

    IEnumerator backgroundMusicSet()
    {
        string bgmString = "bg_countrywarbattle_v1.0";
        cameraCtrl.GetComponent<BGMspeaker>().initialize();
        // Clips must finish loading before play is asked for the repeating track.
        yield return StartCoroutine(cameraCtrl.GetComponent<BGMspeaker>().loadAudioClips());
        cameraCtrl.GetComponent<BGMspeaker>().play(bgmString, BGMspeaker.BGMplayMode.repeatOne);
    }

    IEnumerator createDino()
    {
        dinoCreateManager = gameObject.AddComponent<DVDDinoCreateManager>();
        // The attacker and defender are chosen by the ids stored on each tribe,
        // arenaAttackerDinoId and arenaDefenderDinoId.
        yield return dinoCreateManager.createDino(dvdOffensiveInfoTribalInfo.dinos.Find(x => x.id == dvdOffensiveInfoTribalInfo.arenaAttackerDinoId), dvdDefenceInfoTribalInfo.dinos.Find(x => x.id == dvdDefenceInfoTribalInfo.arenaDefenderDinoId));
        dinoCreateManager.useUpdate = true;

        yield return null;
    }

    IEnumerator onGameCountDown()
    {
        bool offensiveDino = false;
        // The defender is ready at once. The attacker becomes ready only when the clock drops
        // below 3, about 31 frames after a 4-second start at 30 fps.
        dinoCreateManager.defenceDino.state = DVDDino.AttackerState.readyToFight;

        while (countDownTimer > 0f)
        {
            countDownTimer -= 1f / gameFrame;
            // Clamped so the loop ends exactly at 0 instead of leaving a small negative remainder.
            countDownTimer = countDownTimer < 0f ? 0f : countDownTimer;

            if (countDownTimer < 3 && offensiveDino == false)
            {
                offensiveDino = true;
                dinoCreateManager.offensiveDino.state = DVDDino.AttackerState.readyToFight;
            }
            yield return null;
        }
    }

    IEnumerator onGamePlay()
    {
        // Turns off the create manager's own update; during play the dinos are stepped explicitly
        // through onGamePlayUpDate instead.
        dinoCreateManager.useUpdate = false;
        dinoCreateManager.setAttackTarget();

        dvdDiceInit();
        // Wires the animation-end callbacks before any dice can roll, because dvdDiceUpdate can
        // start these animations on the first play frame.
        offensiveBattleEvent.callBack = offensiveBattleEventCallBack;
        defenceBattleEvent.callBack = defenceBattleEventCallBack;
        offensiveDiceChoseEvent.animationTime = waiteToChoseDiceTime;
        offensiveDiceChoseEvent.callBack = offensiveDiceChoseEventCallBack;

        dinoCreateManager.defenceDino.state = DVDDino.AttackerState.action;
        dinoCreateManager.offensiveDino.state = DVDDino.AttackerState.action;

        // gameOverCheck both tests for the end and sets gameResult as a side effect, so the loop
        // ends on the frame a dino dies or the clock runs out.
        while (gameOverCheck())
        {
            // While pause is set, the loop only yields; clocks, dice, dinos and effects all stay
            // frozen.
            if (pause)
            {

            }
            else
            {
                // The play clock and dice cycle advance only when no skill animation and none of
                // the three battle-point animations is running.
                if (!dinoCreateManager.isDinoInSkillAnimation() && !offensiveBattleEvent.isOnBattleEventAnimation && !defenceBattleEvent.isOnBattleEventAnimation && !offensiveDiceChoseEvent.isOnBattleEventAnimation)
                {
                    playGameTime -= 1f / gameFrame;

                    dvdDiceUpdate();
                }

                if (offensiveDiceChoseEvent.isOnBattleEventAnimation)
                {
                    uiController.battlePointUI.chooseTimeBar.gameObject.SetActive(true);
                    // The bar empties as the choice window runs out: it shows 1 at the start and 0
                    // when progress reaches 1.
                    uiController.battlePointUI.chooseTimeBar.setHP(1f - offensiveDiceChoseEvent.getAnimationProgress());
                }

                if (offensiveBattleEvent.isOnBattleEventAnimation || defenceBattleEvent.isOnBattleEventAnimation || offensiveDiceChoseEvent.isOnBattleEventAnimation)
                {
                    cameraCtrl.showFilter();
                }
                else
                {
                    // Dinos are stepped only on frames with no battle-point animation, and
                    // gamePlayFrame counts exactly those frames.
                    dinoCreateManager.onGamePlayUpDate(gamePlayFrame);
                    gamePlayFrame++;

                    // Normal effects run only when neither dino is in a skill; otherwise the
                    // skilling dino is moved to its skill position and only skill-animation
                    // effects are stepped.
                    if (dinoCreateManager.offensiveDino.actionState != DVDDino.ActionState.skill && dinoCreateManager.defenceDino.actionState != DVDDino.ActionState.skill)
                    {
                        effectCreateManager.onGamePlayUpDate(gamePlayFrame);
                        dinoCreateManager.setDionToAttackPosition(DVDDinoCreateManager.DinoType.Defence);
                        dinoCreateManager.setDionToAttackPosition(DVDDinoCreateManager.DinoType.Offensive);

                        cameraCtrl.hideFilter();
                    }
                    else
                    {
                        cameraCtrl.showFilter(-0.15f);

                        // If both dinos are in a skill at once, only the offensive one is moved to
                        // its skill position.
                        if (dinoCreateManager.offensiveDino.actionState == DVDDino.ActionState.skill)
                        {
                            dinoCreateManager.setDionToSkillPosition(DVDDinoCreateManager.DinoType.Offensive);
                        }
                        else if (dinoCreateManager.defenceDino.actionState == DVDDino.ActionState.skill)
                        {
                            dinoCreateManager.setDionToSkillPosition(DVDDinoCreateManager.DinoType.Defence);
                        }

                        effectCreateManager.onDinoSkillAnimationUseUpDate(gamePlayFrame);
                    }
                }

                uiController.battlePointUI.setSkillEnger(dinoCreateManager.getDinoSkillEnger(DVDDinoCreateManager.DinoType.Offensive));
                DvdEventManager.getRuntime().excuteEvents();
            }
            yield return null;
        }

        // Freezes both dinos for the hit-stop that checkGameOverShow releases after 0.3 seconds.
        dinoCreateManager.offensiveDino.animationSpeed = 0f;
        dinoCreateManager.defenceDino.animationSpeed = 0f;

        cameraCtrl.gameObject.AddComponent<ShakeEffect>().begin(0.2f, null, 0.01f, 0.01f, 0.5f, 1f);
        tribalManager.background.GetComponent<DayNight>().resetBloodySkyAnim();
        uiController.deathBloodBG.SetActive(true);
        cameraCtrl.hideFilter();
        effectCreateManager.useUpdate = true;
        dinoCreateManager.useUpdate = true;
        cameraCtrl.GetComponent<BGMspeaker>().stop();

        setGameResultInfo();

        //dino set fail
        dinoCreateManager.setFailDino((DVDDinoCreateManager.DinoType)(gameResult == 1 ? 1 : 0));
        dinoCreateManager.setDionToWinPosition((DVDDinoCreateManager.DinoType)(gameResult == 1 ? 0 : 1));
        dinoCreateManager.setDionToSkillPosition((DVDDinoCreateManager.DinoType)(gameResult == 1 ? 1 : 0));

        // The clock can go below zero by up to one 1/gameFrame step, so it is clamped for display.
        if (playGameTime < 0)
        {
            playGameTime = 0f;
        }
    }

    bool gameOverCheck()
    {
        bool result = true;
        // If both dinos are dead on the same frame, the defence check runs second and leaves
        // gameResult at 1.
        if (dinoCreateManager.offensiveDino.state == DVDDino.AttackerState.dead)
        {
            dinoCreateManager.defenceDino.attackTarget = null;
            dinoCreateManager.offensiveDino.attackTarget = null;
            result = false;
            gameResult = 2;
        }

        if (dinoCreateManager.defenceDino.state == DVDDino.AttackerState.dead)
        {
            dinoCreateManager.defenceDino.attackTarget = null;
            dinoCreateManager.offensiveDino.attackTarget = null;
            result = false;
            gameResult = 1;
        }

        if (playGameTime <= 0)
        {
            dinoCreateManager.defenceDino.attackTarget = null;
            dinoCreateManager.offensiveDino.attackTarget = null;

            // On timeout, equal HP counts as an offensive win; for example 300 against 300 gives
            // 1. The loser is then marked dead and the winner victorious.
            gameResult = (dinoCreateManager.offensiveDino.getHP() >= dinoCreateManager.defenceDino.getHP()) ? 1 : 2;
            result = false;

            dinoCreateManager.defenceDino.state = (gameResult == 1) ? DVDDino.AttackerState.dead : DVDDino.AttackerState.victory;
            dinoCreateManager.offensiveDino.state = (gameResult == 1) ? DVDDino.AttackerState.victory : DVDDino.AttackerState.dead;

        }

        return result;
    }

    /// <summary>
    /// Summary passed from the match to the result screen and to backToSLG: the win flag, the
    /// attacker's HP and level, reward items, soul bone rewards and the attacker's Dino component.
    /// </summary>
    public class GameResultInfo
    {
        public int playerLevel = 0;
        public int dinoLevel = 0;
        public List<ItemInfoObject> passGifts = new List<ItemInfoObject>();
        public List<ItemInfoObject> soulBones = new List<ItemInfoObject>();
        public List<SoulBoneInfoObject> soulBoneInfo = new List<SoulBoneInfoObject>();
        public bool gameResult = true;

        public float dinoHP = 0;

        public Dino playerDino = null;
    }

    public GameResultInfo gameResultInfo = new GameResultInfo();

    void setGameResultInfo()
    {
        ArenaSetInfoObject arenaSetInfo = DatabaseManager.getRuntime().arenaSetInfoObject;

        // Reward lists come from the arena setup only when one exists; the win flag, HP, levels
        // and dino are filled either way.
        gameResultInfo.gameResult = gameResult == 1;
        gameResultInfo.dinoHP = dinoCreateManager.offensiveDino.hp;
        gameResultInfo.dinoLevel = dinoCreateManager.offensiveDinoInfo.level;

        gameResultInfo.passGifts = new List<ItemInfoObject>();

        if (arenaSetInfo != null)
        {
            if (gameResult == 1)
            {
                // Rank and exp are added as items of type 93 and type 5 only when their amount is
                // non-zero.
                if (arenaSetInfo.atkWinRank != 0)
                {
                    gameResultInfo.passGifts.Add(new ItemInfoObject(93, arenaSetInfo.atkWinRank));
                }
                if (arenaSetInfo.atkWinExp != 0)
                {
                    gameResultInfo.passGifts.Add(new ItemInfoObject(5, arenaSetInfo.atkWinExp));
                }
                //點數
                for (int i = 0; i < arenaSetInfo.normalWinReward.Count; i++)
                {
                    // Reward types below 100000 are ordinary gifts. Types at or above 100000 go to
                    // soulBones, to be converted in sendResultToServer.
                    if (arenaSetInfo.normalWinReward[i].type < 100000)
                    {
                        gameResultInfo.passGifts.Add(arenaSetInfo.normalWinReward[i]);
                    }
                    else
                    {
                        gameResultInfo.soulBones.Add(arenaSetInfo.normalWinReward[i]);
                    }
                }
            }
            else
            {
                // The lose branch mirrors the win branch, using the atkLose and normalLoseReward
                // values.
                if (arenaSetInfo.atkLoseRank != 0)
                {
                    gameResultInfo.passGifts.Add(new ItemInfoObject(93, arenaSetInfo.atkLoseRank));
                }
                if (arenaSetInfo.atkLoseExp != 0)
                {
                    gameResultInfo.passGifts.Add(new ItemInfoObject(5, arenaSetInfo.atkLoseExp));
                }
                //點數
                for (int i = 0; i < arenaSetInfo.normalLoseReward.Count; i++)
                {
                    if (arenaSetInfo.normalLoseReward[i].type < 100000)
                    {
                        gameResultInfo.passGifts.Add(arenaSetInfo.normalLoseReward[i]);
                    }
                    else
                    {
                        gameResultInfo.soulBones.Add(arenaSetInfo.normalLoseReward[i]);
                    }
                }
            }
        }

        gameResultInfo.playerLevel = dvdOffensiveInfoTribalInfo.tribalLevel;
        gameResultInfo.playerDino = dinoCreateManager.offensiveDino.GetComponent<Dino>();
    }

    IEnumerator checkGameOverShow()
    {
        // Sequence: a 0.3-second freeze, then 2 seconds at half speed under the bloody sky, then
        // normal speed until the loser's fail animation ends, and then the winner's roar.
        yield return new WaitForSeconds(0.3f);
        tribalManager.background.GetComponent<DayNight>().startBloodySkyAnim();
        uiController.deathBloodBG.SetActive(false);
        dinoCreateManager.offensiveDino.animationSpeed = 0.5f;
        dinoCreateManager.defenceDino.animationSpeed = 0.5f;
        yield return new WaitForSeconds(2f);
        dinoCreateManager.offensiveDino.animationSpeed = 1f;
        dinoCreateManager.defenceDino.animationSpeed = 1f;

        while (!dinoCreateManager.checkFailDinoAnimationFinish())
        {
            yield return null;
        }

        DVDDino winerDino = (gameResult == 1) ? dinoCreateManager.offensiveDino : dinoCreateManager.defenceDino;

        // The roar flags are cleared before victory is set, so the wait below lasts until this new
        // roar finishes.
        winerDino.resetVictoryAnimation();
        winerDino.roarOver = false;
        winerDino.dinoWinRoar = false;
        winerDino.state = DVDDino.AttackerState.victory;

        while (!winerDino.roarOver)
        {
            yield return null;
        }
        SFXPlayer player = gameObject.GetComponent<SFXPlayer>();
        // SFX 0 plays after an offensive win and SFX 1 after a defence win.
        if(gameResult == 1)
        {
            player.playSFX(0);
        }
        else if(gameResult == 2)
        {
            player.playSFX(1);
        }

        dinoCreateManager.setDionToAttackPosition(DVDDinoCreateManager.DinoType.Offensive);
        dinoCreateManager.setDionToAttackPosition(DVDDinoCreateManager.DinoType.Defence);
    }

    #region dice
    /// <summary>
    /// The int values 0..3 are used directly as indexes into the four count arrays. None (-1) is
    /// only the "not chosen" value inside aiShuffleDices.
    /// </summary>
    public enum DVDDicePointType
    {
        None = -1,
        AttackPoint = 0,
        DefencePoint = 1,
        EneragePoint = 2,
        HealingPoint = 3,
    }

    /// <summary>
    /// True from an offensive roll until its result is applied. While true, the offensive cooldown
    /// does not advance and the use button can be enabled.
    /// </summary>
    public bool waitOffensiveDiceRun { get; private set; }

    public void setDiceCDTime(float cdTime, bool isOffensive)
    {
        if (isOffensive)
        {
            offensiveDiceCDTime = cdTime;
        }
        else
        {
            defenceDiceCDTime = cdTime;
        }
    }

    public void dvdDiceInit()
    {
        // Both sides always have five dice; the fresh arrays start at face 0 (AttackPoint) until
        // the first roll.
        offensiveDices = new DVDDicePointType[5];
        defenceDices = new DVDDicePointType[5];
        offensiveDicesChangeList = new int[5];
    }

    public void setNextDicesList(DVDDinoCreateManager.DinoType type, DVDDicePointType[] dvdDicesArray)
    {
        DVDDicePointType[] targetDices;

        // Stores the preset faces into that side's existing array now; the next roll for that side
        // then consumes the flag and skips its random roll.
        if (type == DVDDinoCreateManager.DinoType.Defence)
        {
            targetDices = defenceDices;
            nextDefenceDicesIsSet = true;
        }
        else
        {
            targetDices = offensiveDices;
            nextOffensiveDicesIsSet = true;
        }

        if (dvdDicesArray.Length == targetDices.Length)
        {
            for (int i = 0; i < targetDices.Length; i++)
            {
                targetDices[i] = dvdDicesArray[i];
            }
        }
        else
        {
            // A shorter input is padded with AttackPoint, and a warning is logged for each padded
            // die. A longer input is cut to five; for example, 3 faces become faces 0–2 plus two
            // AttackPoints.
            for (int i = 0; i < targetDices.Length; i++)
            {
                if (i < dvdDicesArray.Length)
                {
                    targetDices[i] = dvdDicesArray[i];
                }
                else
                {
                    targetDices[i] = DVDDicePointType.AttackPoint;
                    Debug.LogWarning("輸入指定的骰子長度不對！");
                }
            }
        }
    }

    public void diceOffensiveDices()
    {
        // Resets the cooldown and blocks further offensive rolls until enforceDiceResult clears
        // waitOffensiveDiceRun.
        offensiveDicesTimer = 0f;
        waitOffensiveDiceRun = true;

        if (nextOffensiveDicesIsSet)
        {
            nextOffensiveDicesIsSet = false;
        }
        else
        {
            restDicesList(offensiveDices);
        }

        for (int i = 0; i < 5; i++)
        {
            offensiveDicesChangeList[i] = 0;
        }

        // Only shows the new faces; nothing is applied until the player's reroll animation ends in
        // offensiveBattleEventCallBack.
        uiController.battlePointUI.setBattlePointIcon(offensiveDices, false);

        // With isNeedToThink set, a timed choice window opens. If it ends first,
        // offensiveDiceChoseEventCallBack presses the use button on the player's behalf.
        if (isNeedToThink)
        {
            uiController.battlePointUI.chooseTimeBar.setHPimmed(1f);
            offensiveDiceChoseEvent.palyAnimation();
        }
    }

    public void diceDefenceDices()
    {
        // Clears both defence timers, so the next AI roll needs a full cooldown plus, when
        // enabled, a new random delay.
        defenceDicesUseTimer = 0f;
        defenceDicesTimer = 0;

        if (nextDefenceDicesIsSet)
        {
            nextDefenceDicesIsSet = false;
        }
        else
        {
            aiShuffleDices(defenceDices);
        }

        // Unlike the offensive side, the AI result is applied at once; the animation only disables
        // the player's use button until its callback enables it again.
        enforceDiceResult(DVDDinoCreateManager.DinoType.Defence);
        uiController.battlePointUI.setUseBtnUseful(false);
        defenceBattleEvent.palyAnimation();
    }

    private void dvdDiceUpdate()
    {
        // Called from the play loop only on frames with no animation running, so none of these
        // timers advance during animations.
        if (noDiceUse)
        {
            return;
        }
        if (!waitOffensiveDiceRun)
        {
            if (!dinoCreateManager.offensiveDino.isDinoDizzy())
            {
                offensiveDicesTimer += Time.deltaTime;
                // Clamped at the cooldown so the action bar ratio never goes above 1.
                offensiveDicesTimer = offensiveDicesTimer > offensiveDiceCDTime ? offensiveDiceCDTime : offensiveDicesTimer;
                uiController.battlePointUI.setActionTime(offensiveDicesTimer / offensiveDiceCDTime, offensiveDiceCDTime);
            }
        }
        else
        {
            // Once a roll is waiting, the use button is enabled except while the attacker is dizzy
            // or the defence animation is playing.
            if (!defenceBattleEvent.isOnBattleEventAnimation)
            {
                if (dinoCreateManager.offensiveDino.isDinoDizzy())
                {
                    uiController.battlePointUI.setUseBtnUseful(false);
                }
                else
                {
                    uiController.battlePointUI.setUseBtnUseful(true);
                }
            }
        }


        // Default example: with a 6-second cooldown, the offensive side rolls on the first update
        // at or after 6 seconds of non-dizzy time outside animations.
        if (offensiveDicesTimer >= offensiveDiceCDTime)
        {
            diceOffensiveDices();
        }

        // A dizzy defender freezes both its cooldown and its use delay.
        if (!dinoCreateManager.defenceDino.isDinoDizzy())
        {
            if (defenceDicesUseTimer <= 0f)
            {
                defenceDicesTimer += Time.deltaTime;
                if (defenceDicesTimer >= defenceDiceCDTime)
                {
                    if (isUseDefenceDicesUseTimer)
                    {
                        // With a full cooldown, the AI waits a random 2 to 4 more seconds; it
                        // rolls when that delay counts down to zero.
                        defenceDicesUseTimer = Random.Range(2f, 4f);
                    }
                    else
                    {
                        diceDefenceDices();
                    }
                }
            }
            else
            {
                defenceDicesUseTimer -= Time.deltaTime;
                if (defenceDicesUseTimer <= 0f)
                {
                    diceDefenceDices();
                }
            }
        }
    }

    public DVDDicePointType getDicePoint()
    {
        DVDDicePointType result = DVDDicePointType.None;

        // Unity's integer Random.Range excludes the upper bound, so threshold is 1..100 and each
        // face has 25 chances in 100.
        int threshold = UnityEngine.Random.Range(1, 101);

        if (threshold <= 25) { result = DVDDicePointType.AttackPoint; } else if (threshold > 25 && threshold <= 50) { result = DVDDicePointType.DefencePoint; } else if (threshold > 50 && threshold <= 75) { result = DVDDicePointType.EneragePoint; } else { result = DVDDicePointType.HealingPoint; }

        return result;
    }

    public void restDicesList(DVDDicePointType[] dices)
    {
        for (int i = 0; i < dices.Length; i++)
        {
            dices[i] = getDicePoint();
        }
    }

    /// <summary>
    /// AI roll: throw all five dice, rank the faces by count, pick the most common face that is not
    /// EneragePoint, then reroll every die that does not show it.
    /// </summary>
    private void aiShuffleDices(DVDDicePointType[] dices)
    {
        restDicesList(dices);

        //get dice result array
        int[] resultAmount = getDiceResult(dices);

        //transform final point to list
        List<DVDDicePointType> finalPointList = new List<DVDDicePointType>();

        for (int i = 0; i < resultAmount.Length; i++)
        {
            finalPointList.Add((DVDDicePointType)i);
        }

        //Sort list
        finalPointList.Sort(
            delegate (DVDDicePointType x, DVDDicePointType y) {
                // Ranks faces by count, highest first; ties put the higher enum value first.
                if (resultAmount[x.GetHashCode()] > resultAmount[y.GetHashCode()])
                {
                    return -1;
                }
                else if (resultAmount[x.GetHashCode()] < resultAmount[y.GetHashCode()])
                {
                    return 1;
                }
                else
                {
                    return x.GetHashCode() > y.GetHashCode() ? -1 : 1;
                }
            }
        );

        //Think a end point
        DVDDicePointType nextDicesPoint = DVDDicePointType.None;

        // Only EneragePoint is skipped, and the list always holds all four faces, so a target face
        // is always found within the first two entries.
        for (int i = 0; i < 4; i++)
        {
            if (finalPointList[i] != DVDDicePointType.EneragePoint)
            {
                nextDicesPoint = finalPointList[i];
                break;
            }
        }

        //Change the dice
        int[] checkToChangeDiceList = new int[5];

        // Example: dice Atk, Def, Def, Eng, Eng count 1, 2, 2, 0. The tie puts Energy before
        // Defence, so Defence is kept and dice 0, 3 and 4 are rerolled.
        for (int i = 0; i < checkToChangeDiceList.Length; i++)
        {
            if (dices[i] != nextDicesPoint)
            {
                checkToChangeDiceList[i] = 1;
            }
        }

        restDicesList(dices, checkToChangeDiceList);
    }

    public void restDicesList(DVDDicePointType[] dices, int[] checkToChangeDiceList)
    {
        // Any non-zero flag rerolls that die. The loop runs over every die, so the flag array must
        // have at least as many entries as dices.
        for (int i = 0; i < dices.Length; i++)
        {
            if (checkToChangeDiceList[i] != 0)
            {
                dices[i] = getDicePoint();
            }
        }
    }

    public int[] getDiceResult(DVDDicePointType[] dices)
    {
        // Counts per face, indexed by the face's int value; five dice always sum to 5.
        int[] result = new int[4];

        for (int i = 0; i < dices.Length; i++)
        {
            result[dices[i].GetHashCode()]++;
        }

        return result;
    }

    public void enforceDiceResult(DVDDinoCreateManager.DinoType dino)
    {
        int[] result = getDiceResult(dino == DVDDinoCreateManager.DinoType.Offensive ? offensiveDices : defenceDices);

        // Attack and defence counts become a buff, energy counts are multiplied by 10, and healing
        // counts go to HP. Example: two energy faces add 20 energy.
        dinoCreateManager.addDinoBuff(result[DVDDicePointType.AttackPoint.GetHashCode()], result[DVDDicePointType.DefencePoint.GetHashCode()], dino);
        dinoCreateManager.addDinoEnergy(result[DVDDicePointType.EneragePoint.GetHashCode()] * 10, dino);
        dinoCreateManager.addDinoHP(result[DVDDicePointType.HealingPoint.GetHashCode()], dino);

        if (dino == DVDDinoCreateManager.DinoType.Offensive)
        {
            // Applying the offensive result is what restarts the offensive cooldown in
            // dvdDiceUpdate.
            waitOffensiveDiceRun = false;
        }
    }

    public void changeOffensiveDiceForIntList(int[] checkList)
    {
        // A wrong length is only logged, and the reroll still runs with the given flags.
        if (checkList.Length != 5)
        {
            Debug.Log("Error !!! List Length != 5");
        }

        restDicesList(offensiveDices, checkList);
        uiController.battlePointUI.setBattlePointIcon(offensiveDices, true);
        // The new faces take effect when this animation ends, through
        // offensiveBattleEventCallBack.
        offensiveBattleEvent.palyAnimation();
        if (isNeedToThink)
        {
            // The player chose before the timer ran out, so the choice window ends early.
            offensiveDiceChoseEvent.quickEnd();
        }
        uiController.battlePointUI.chooseTimeBar.gameObject.SetActive(false);
    }
    #endregion

    #region callBack
    public void offensiveBattleEventCallBack()
    {
        // Runs when the offensive reroll animation ends: it applies the offensive dice, which
        // clears waitOffensiveDiceRun, then updates the UI.
        enforceDiceResult(DVDDinoCreateManager.DinoType.Offensive);
        uiController.battlePointUI.setPointAnimation(offensiveDices);
        uiController.battlePointUI.restDicesChangeList();
    }

    public void defenceBattleEventCallBack()
    {
        uiController.battlePointUI.setUseBtnUseful(true);
    }

    public void offensiveDiceChoseEventCallBack()
    {
        // Triggered when the choice window times out; if no reroll animation has started, the use
        // button is pressed with no button object.
        if (!offensiveBattleEvent.isOnBattleEventAnimation)
        {
            uiController.battlePointUI.useBtnPress(null);
        }
    }
    #endregion

    public void exitToDummyDVD(GameObject btn)
    {
        LoadingScreen.loadNextScene("DummyDVD");
    }


    /// <summary>
    /// Deducts the attacker's stamina on leaving and hands the gifts and soul bones to the village,
    /// which applies them on its start. It clears the enemy, arena and pvp info so the next scene
    /// does not reuse this match's session nor take the result for a PvP one.
    /// </summary>
    public void backToSLG(GameObject go)
    {
        DinoDynamicInfoObject currentDino = dvdOffensiveInfoTribalInfo.dinos.Find(x => x.id == dvdOffensiveInfoTribalInfo.arenaAttackerDinoId);
        currentDino.staminaBase -= Dino.getRequiredStamina(currentDino, DatabaseManager.getRuntime());

        CombatResultInfoObject tmp = new CombatResultInfoObject();
        tmp.passGifts.AddRange(gameResultInfo.passGifts);
        tmp.soulBoneGift.AddRange(gameResultInfo.soulBoneInfo);

        DatabaseManager.getRuntime().combatResult = tmp;
        DatabaseManager.getRuntime().enemyTribeInfo = null;
        DatabaseManager.getRuntime().arenaSetInfoObject = null;
        DatabaseManager.getRuntime().pvpSetInfoObject = null;
        LoadingScreen.loadNextScene("SLG");
    }

    /// <summary>
    /// Compared with the gap between DatabaseManager.now and the last transmit time, so it is in
    /// the same unit as DatabaseManager.now; the value is 60,000,000.
    /// </summary>
    public long playerTimeout = 1 * 60 * 1000000;

    void OnApplicationFocus(bool focusStatus)
    {
        // Only matters during GamePlay, when focus comes back and there has been at least one
        // transmission.
        if (gameStep != DVDGameStep.GamePlay)
        {
            return;
        }
        if ( focusStatus && DBCommandBase.lastTransmitTime > 0 && (DatabaseManager.now - DBCommandBase.lastTransmitTime) > playerTimeout)
        {
            // Stops the main flow by the name it was started with, so no later phase, such as the
            // result upload, runs from it.
            StopCoroutine("gameStepCheck");
            StartCoroutine(backToGame());
        }
    }

    System.Collections.IEnumerator backToGame()
    {
        yield return null;
        DatabaseManager.getRuntime().notifier.clearAllNotifications();
        cameraCtrl.showFilter(-4);
        // Sets GameOver so listeners leave play mode. The dialog runs on DatabaseManager's
        // coroutine host, and the reboot happens after it is confirmed.
        gameStep = DVDGameManager.DVDGameStep.GameOver;
        yield return DatabaseManager.getRuntime().StartCoroutine(SystemDialog.confirmDialog(DatabaseManager.getRuntime().localeString("connection", "offerwall", "timeout"), string.Empty));
        DatabaseManager.reboot();
    }

    public enum DVDGameStep
    {
        GamePrepare = 0,
        GameStart = 1,
        GameCountDown = 2,
        GamePlay = 3,
        GameOver = 4,
        GameOverShow = 5,
        GameEnd = 6,
        GameQuit = 7,
    }

    #region "Debug"
    void OnGUI()
    {
    }
    #endregion
}
