/*
 * Prepares a PVP test run by filling the shared DatabaseManager with battle data and then
 * switching scenes. Quick Start builds both tribes from the inspector lists in setPeopleInfo and
 * adds fixed set info. DummyReplay parses a bundled JSON replay in setGamepalyWithString, and Read
 * Replay fetches the replay selected by pvpID. Each path writes fields on dbm, such as
 * enemyTribeInfo, tribeInfoBackup, replayInfo or pvpSetInfoObject, before loadNextScene. The
 * Database object holding dbm survives the scene load through DontDestroyOnLoad.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Debug scene driver. Awake builds the shared Database and SFXspeaker objects, Start runs the
/// sign-in and data-load coroutine, and OnGUI draws three buttons that each end by loading
/// "PVPTest". The buttons are drawn only once the coroutine has finished.
/// </summary>
public class DummyPVPManager : MonoBehaviour
{
    /// <summary>
    /// Id of the replay that the Read Replay button requests through dbm.readReplay.
    /// </summary>
    public long pvpID;

    /// <summary>
    /// Serializable so the two lists below can be filled in the Inspector; setPeopleInfo passes
    /// most of these fields positionally into People.Data.
    /// </summary>
    [Serializable]
    public class DummyPeopleInfo
    {
        public int id;
        public People.Gender gender = People.Gender.male;
        public People.Profession profession;
        public int maxStamina;
        public int stamina;
        public long startRestTime;
        public Element element;
        public float ivHp;
        public float ivDps;
        public float ivProductivity;
        public float ivLuck;
        public const int equipSlotCnt = 3;
        public int iLv;
        public int firstName = 1;
        public int lastName = 1;
    }

    private CameraControl cameraCtrl;
    private DatabaseManager dbm;
    private TribalManager tribalManager;
    /// <summary>
    /// Set only as the last step of the update coroutine, so if startup stops anywhere before that,
    /// the buttons stay hidden.
    /// </summary>
    private bool startupDone = false;

    /// <summary>
    /// Defense entries become people of dbm.enemyTribeInfo; offence entries join dbm.tribeInfo and
    /// are equipped on its first dino.
    /// </summary>
    public List< DummyPeopleInfo > dummyDefensePeopleList = new List< DummyPeopleInfo >();
    public List< DummyPeopleInfo > dummyOfencePeopleList = new List< DummyPeopleInfo >();

    void Awake()
    {
        Application.targetFrameRate = 30;
        // Awake runs before Start, so dbm exists and is initialized before Start's coroutine
        // begins using it.
        initDatabase();
        initSFXspeaker();
    }

    void Start()
    {
        // GameObject.Find returns null when no object has this name, and GetComponent on null then
        // throws, so the scene must contain CameraPivot.
        cameraCtrl = GameObject.Find("CameraPivot").GetComponent<CameraControl>();
        cameraCtrl.initialize();
        StartCoroutine( update() );
    }

    string findData(string entry)
    {
        return string.Empty;
    }
    void initDatabase()
    {
        // The scene must contain an object named Database that carries a DatabaseManager.
        // DontDestroyOnLoad keeps it, its managers and the data written into dbm alive across the
        // move to PVPTest.
        GameObject database = GameObject.Find("Database");
        DontDestroyOnLoad(database);
        database.AddComponent<PeopleAtlasManager>().initialize();
        database.AddComponent<NPCatlasManager>().initialize();
        database.AddComponent<SystemDialog>().initialize();
        dbm = database.GetComponent<DatabaseManager>();
        dbm.initialize();
    }

    void initSFXspeaker()
    {
        // Reuses an existing speaker or creates one that is kept across scenes; initialize runs in
        // both cases.
        GameObject sfxSpeaker = GameObject.Find("SFXspeaker");

        if (sfxSpeaker == null)
        {
            sfxSpeaker = new GameObject();
            sfxSpeaker.name = "SFXspeaker";
            sfxSpeaker.AddComponent<SFXspeaker>();
            DontDestroyOnLoad(sfxSpeaker);
        }
        sfxSpeaker.GetComponent<SFXspeaker>().initialize();
    }

    void Update()
    {
    }

    /// <summary>
    /// Each stage is awaited with yield return StartCoroutine, so the steps run strictly in order.
    /// serverURL is assigned before any dbm request below starts.
    /// </summary>
    IEnumerator update()
    {
        DBCommandBase.serverURL = GlobalSettings.proxy;

        bool versionResult = false;
        string updateLink = string.Empty;
        // Results arrive through the two callbacks. A true result only logs the link, and startup
        // continues either way.
        yield return StartCoroutine(dbm.versionCheck(GlobalSettings.version, value => { versionResult = value; },
                                                     c => { updateLink = c; }));
        
        if (versionResult)
        {
            Debug.Log(updateLink);
        }
        
        yield return StartCoroutine(dbm.readGameServerInfo());

        // An id of -1 takes the devRegister path. Any other id is checked with checkMemberId,
        // whose results are only logged. Login follows in both cases.
        if( dbm.id == -1)
        {
            Debug.Log("dev register ...");
            yield return StartCoroutine(dbm.devRegister());
            Debug.Log("dev register ... ok");
        }
        else
        {
            int back = 0;
            ItemInfoObject [] list = new ItemInfoObject[0];
            yield return StartCoroutine(dbm.checkMemberId(dbm.id, c => { back = c; }, i => { list = i; })  );
            Debug.Log("back " + back + " list " + list);
        }
        

        Debug.Log("login ...");
        yield return StartCoroutine(dbm.login());
        Debug.Log("login ... ok");

        // Each bare yield return null waits one frame before the next stage.
        yield return null;

        Debug.Log("checking update ...");
        yield return StartCoroutine(dbm.readStaticData(DBCommandBase.API.storeGetPackage));
        Debug.Log("checking update ... ok");

        yield return null;

        // Asset bundles are initialized with dbm before loadPvpBuffData runs on the same runtime
        // instance.
        yield return StartCoroutine(AssetBundleResources.getRuntime().initialize(dbm));

        yield return StartCoroutine(AssetBundleResources.getRuntime().loadPvpBuffData());

        Debug.Log("download tribal data ...");
        yield return StartCoroutine(dbm.readTribalInfo());
        Debug.Log("download tribal data ... ok");

        yield return null;

        // A fresh empty summary is put in place so setPeopleInfo has a dbm.guildSummary to hand to
        // each offence People.
        dbm.guildSummary = new GuildSummaryInfoObject();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        startupDone = true;
    }

    /// <summary>
    /// Appends one People per inspector entry to each tribe, without clearing what is already
    /// there. All entries share the same three-zero bla array and the same fixed Avatar values.
    /// </summary>
    void setPeopleInfo()
    {
            int i = 0;
        int[] bla = new int[3] { 0, 0, 0 };
        
        foreach (var people in dummyDefensePeopleList)
        {
            People.Data data = new People.Data(people.id, people.gender, string.Empty, people.profession, people.maxStamina, people.stamina, people.startRestTime, people.element, people.ivHp, people.ivDps, people.ivProductivity, people.ivLuck, people.iLv, bla, new People.Data.Avatar(1201, 1001, 1001));
            // Defense people get null where offence people get dbm.tribeInfo.dinos[0].
            dbm.enemyTribeInfo.people.Add(new People(data, dbm.enemyTribeInfo, null, dbm.enemyGuildSummary));
        }
        for (i = 0; i < dummyOfencePeopleList.Count; ++i)
        {

            var people = dummyOfencePeopleList[i];
            People.Data data = new People.Data(people.id, people.gender, string.Empty, people.profession, people.maxStamina, people.stamina, people.startRestTime, people.element, people.ivHp, people.ivDps, people.ivProductivity, people.ivLuck, people.iLv, bla, new People.Data.Avatar(1201, 1001, 1001));
            // Requires tribeInfo to hold at least one dino whose equipPeopleIds has a slot for
            // each offence entry; an entry past its length throws IndexOutOfRangeException.
            dbm.tribeInfo.people.Add(new People(data, dbm.tribeInfo, dbm.tribeInfo.dinos[0], dbm.guildSummary));
            dbm.tribeInfo.dinos[0].equipPeopleIds[i] = people.id;
        }


    }

    void OnGUI()
    {
        if (!startupDone)
            return;
        // Combines the inspector people with fixed house-coin and item lists to build the set info
        // used by the test.
        if (GUI.Button(new Rect(10, 10, 500, 300), "Quick Start"))
        {
            setPeopleInfo();
            List<PvPHouseCoinInfoObject> list = new List< PvPHouseCoinInfoObject >();
            list.Add(new PvPHouseCoinInfoObject(3,1000,10));
            list.Add(new PvPHouseCoinInfoObject(2,1000,10));
            list.Add(new PvPHouseCoinInfoObject(1,1000,10));
    
            // type0sell is one array passed three times below, so all three constructor slots
            // share the same ItemInfoObject references.
            ItemInfoObject[] type0sell = new ItemInfoObject[3];
            type0sell[0] = new ItemInfoObject(1996, 3, 1);
            type0sell[1] = new ItemInfoObject(2, 3, 1);
            type0sell[2] = new ItemInfoObject(2, 3, 1);

            ItemInfoObject[] setList = new ItemInfoObject[3];
            setList[0] = new ItemInfoObject(1996, 3, 1);
            setList[1] = new ItemInfoObject(101233, 1, 1);
            setList[2] = new ItemInfoObject(102333, 1, 1);

            

            dbm.pvpSetInfoObject = new PvPSetInfoObject
                (
                -1,
                OrderType.pve_pvp,
                new MemberNameInfoObject(),
                "-1",
                0,
                0,
                0,
                0,
                1000,
                0,
                string.Empty,
                list.ToArray(),
                setList,
                type0sell, type0sell, type0sell
                );
            
            dbm.pvpSetInfoObject.soldier1StaminaChoice = new SoldierCombatDisplay.StaminaChoice(1,1,9); 
            dbm.pvpSetInfoObject.soldier2StaminaChoice = new SoldierCombatDisplay.StaminaChoice(1,1,9); 

            LoadingScreen.loadNextScene( "PVPTest" );
        }

        if (GUI.Button(new Rect(520, 10, 500, 300), "DummyReplay"))
        {
                // Runs synchronously from the bundled text asset, so the scene loads in the same
                // click.
                setGamepalyWithString(loadReplayData());
                LoadingScreen.loadNextScene( "PVPTest" );
        }

        if (GUI.Button(new Rect(10, 310, 500, 300), "Read Replay"))
        {
            // Asynchronous: the scene change happens inside loadReplay, and only after a
            // successful read.
            StartCoroutine( loadReplay() );
        }

    }

    IEnumerator loadReplay()
    {
        PvPlogSummaryInfoObject summaryInfo = new PvPlogSummaryInfoObject();
        summaryInfo.pvpID = pvpID;

        yield return StartCoroutine(dbm.readReplay(summaryInfo));
        // A failed read ends the coroutine silently, and the current scene stays.
        if (!summaryInfo.isLoadReplayCorrect) { yield break; }

            // The replay's offensive side becomes the backup player tribe and its defense side the
            // enemy tribe, matching setGamepalyWithString.
            dbm.tribeInfoBackup = dbm.replayInfo.offensiveInfo;
            dbm.backupGuildSummary = dbm.replayInfo.offensiveGuildSummary;

            dbm.enemyTribeInfo = dbm.replayInfo.defenseInfo;
            dbm.enemyGuildSummary = dbm.replayInfo.defenseGuildSummary;

            // Copied into a new list so later changes to backupDinoSkinsList do not alter
            // replayInfo's list.
            dbm.backupDinoSkinsList = new List<int>(dbm.replayInfo.offensDinoSkins);
            // The attacker takes the signed-in user's identity, while the defender is blanked.
            dbm.replayInfo.setAttacker(dbm.userInfo.name, dbm.userInfo.countryName, dbm.userInfo.fbImageURL, dbm.userInfo.totemId);
            dbm.replayInfo.setDefender(string.Empty, string.Empty,string.Empty,1);

            LoadingScreen.loadNextScene( "PVPTest" );
    }

    string loadReplayData()
    {
        // Loads Resources/PVP/Replay. If it is missing or not a TextAsset, the as-cast yields null
        // and reading text throws NullReferenceException.
        TextAsset asset = Resources.Load("PVP/Replay") as TextAsset;
        return asset.text;
    }

    /// <summary>
    /// Rebuilds a full replay from JSON text. defenseInfo and offensiveInfo must be present, while
    /// guild summaries, skinsList, houseStatusDown and houseDamageLevel fall back to defaults when
    /// absent. Each nested node is turned back into text and parsed again before it is handed to
    /// its constructor.
    /// </summary>
    void setGamepalyWithString(string listString)
    {
        Debug.Log(listString);  

        JsonData json = JsonMapper.ToObject(listString);

        TribalInfoObject defense = new TribalInfoObject(JsonMapper.ToObject(json["defenseInfo"].ToString())); 
        TribalInfoObject offensive = new TribalInfoObject(JsonMapper.ToObject(json["offensiveInfo"].ToString())); 
        GuildSummaryInfoObject defenseGuildSummary;
        
        if( json.Keys.Contains( "defenseGuildSummary" ) )
            defenseGuildSummary = new GuildSummaryInfoObject(JsonMapper.ToObject( json["defenseGuildSummary"].ToString() ));
        else
            defenseGuildSummary = new GuildSummaryInfoObject();

        GuildSummaryInfoObject offensiveGuildSummary;

        if( json.Keys.Contains( "offensiveGuildSummary" ) )
            offensiveGuildSummary = new GuildSummaryInfoObject(JsonMapper.ToObject( json["offensiveGuildSummary"].ToString() ));
        else
            offensiveGuildSummary = new GuildSummaryInfoObject();

        dbm.enemyTribeInfo = defense;
        dbm.tribeInfoBackup = offensive;

        dbm.enemyGuildSummary = defenseGuildSummary;
        dbm.backupGuildSummary = offensiveGuildSummary;
        
        List<int> dinoSkinsList = new List<int>();
        // Each array element is cast to int, so a non-int element throws InvalidCastException.
        if( json.Keys.Contains( "skinsList" ) )
        {
            JsonData dinoSkinsArray = JsonMapper.ToObject( json["skinsList"].ToString() );
            for (int i = 0; i < dinoSkinsArray.Count; ++i)
                dinoSkinsList.Add((int)dinoSkinsArray[i]);
        }

        Dictionary<string, float> houseStatusDown = new Dictionary<string, float>();

        // Without the key, every defense house whose type passes checkDefenceTowerType gets 1,
        // keyed by its id as text; a repeated id would make Dictionary.Add throw.
        if( json.Keys.Contains("houseStatusDown") )
        {
            JsonData repalyDatahouseStatusDown = JsonMapper.ToObject( json["houseStatusDown"].ToString() );
            foreach( string repalyData in repalyDatahouseStatusDown.Keys )
                houseStatusDown.Add( repalyData ,Convert.ToSingle(repalyDatahouseStatusDown[repalyData].ToString()));
        }
        else
        {
            for( int i = 0; i < defense.houses.Count; ++i )
            {
                if( PVPHouseCreateManger.checkDefenceTowerType( (HouseType)defense.houses[i].type ) )
                    houseStatusDown.Add( defense.houses[i].id.ToString() , 1 );
            }
        }

        Dictionary<string, float> houseDamageLevel = new Dictionary<string, float>();

        // Same scheme as houseStatusDown, but the fallback value for each defense tower house is
        // 0.
        if( json.Keys.Contains("houseDamageLevel") )
        {
            JsonData repalyDatahouseDamageLevel = JsonMapper.ToObject( json["houseDamageLevel"].ToString() );
            foreach( string repalyData in repalyDatahouseDamageLevel.Keys )
                houseDamageLevel.Add( repalyData ,Convert.ToSingle(repalyDatahouseDamageLevel[repalyData].ToString()));
        }
        else
        {
            for( int i = 0; i < defense.houses.Count; ++i )
            {
                if( PVPHouseCreateManger.checkDefenceTowerType( (HouseType)defense.houses[i].type ) )
                    houseDamageLevel.Add( defense.houses[i].id.ToString() , 0 );
            }
        }


        dbm.backupDinoSkinsList = dinoSkinsList;

        // A second parse of the same text, used below only for the result's coin and houseCoin
        // values.
        ReplayInfoObject replayInfoObject = new ReplayInfoObject(listString);

        // seed falls back to -1 and gameplay to an empty string when those keys are absent.
        dbm.replayInfo = new ReplayInfoObject(defense, 
                                                       offensive, 
                                                       JsonToValue.Int(json, "seed", -1), 
                                                       JsonToValue.String(json, "gameplay", string.Empty), 
                                                       null, 
                                                       defenseGuildSummary, 
                                                       offensiveGuildSummary,
                                                       dinoSkinsList,
                                                       houseStatusDown,
                                                       houseDamageLevel);
        // Both sides get blank names and -1 as the last value, unlike Read Replay, which gives the
        // attacker the signed-in user's identity.
        dbm.replayInfo.setAttacker( string.Empty, string.Empty, string.Empty , -1);
        dbm.replayInfo.setDefender( string.Empty, string.Empty, string.Empty , -1 );

        Debug.Log( dbm.replayInfo.ToString() );

        // Unlike Quick Start, this uses OrderType.pvp, empty item arrays, and the replay's coin in
        // two positions.
        dbm.pvpSetInfoObject = new PvPSetInfoObject
                            (
                            -1,
                            OrderType.pvp,
                            new MemberNameInfoObject(),
                            "-1",
                            0,
                            0,
                            0,
                            0,
                            replayInfoObject.result.coin,
                            replayInfoObject.result.coin,
                            string.Empty,
                            replayInfoObject.result.houseCoin.ToArray(),
                            new ItemInfoObject[0],
                            new ItemInfoObject[0],
                            new ItemInfoObject[0],new ItemInfoObject[0]
                            );
    
    }



}
