using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the scenes that the code loads by name: each creates the scene's root objects and their
/// components, and loads views for the rest.
/// </summary>
public static class SceneBuilder
{
	public static void register ()
	{
		SceneManager.Builders [Boot.sceneName] = () => new GameObject ("Boot").AddComponent<Boot> ();
		SceneManager.Builders [LoadingScreen.sceneName] = () => new GameObject ("LoadingScreen").AddComponent<LoadingScreen> ();
		SceneManager.Builders ["SLG"] = buildSLG;
		SceneManager.Builders ["Guild"] = buildGuild;
		SceneManager.Builders ["NationWar"] = buildNationWar;
		SceneManager.Builders ["PVPTest"] = buildPVPTest;
		SceneManager.Builders ["DVD"] = buildDVD;
		SceneManager.Builders ["PVE"] = buildPVE;
		SceneManager.Builders ["DummyPVP"] = buildBench;
		// The arena's exit leads to its bench, the same one.
		SceneManager.Builders ["DummyDVD"] = buildBench;
		SceneManager.Builders ["AvatarTest"] = buildAvatarTest;
		SceneManager.Builders ["FloatTextTest"] = buildFloatTextTest;
	}

	/// <summary>
	/// The PvP bench: the "Database" and the camera rig that its driver looks up, kept from the game
	/// when they are there, with the enemy tribe its defender joins (PVP/BenchEnemyTribe: an arrow
	/// tower that the defender keeps); the buff console, kept over the battles it starts; and
	/// DummyPVPManager with a defender and an attacker, and the replay of the setting benchReplayID to read.
	/// </summary>
	static void buildBench ()
	{
		if (GameObject.Find ("Database") == null) {
			// As the game's: the battle asks its missions whether the tutorial is on.
			GameObject database = new GameObject ("Database");
			database.AddComponent<DatabaseManager> ();
			database.AddComponent<MissionCenter> ();
		}
		DatabaseManager.getRuntime ().enemyTribeInfo = new TribalInfoObject (LitJson.JsonMapper.ToObject (Resources.Load<TextAsset> ("PVP/BenchEnemyTribe").text));
		if (GameObject.Find ("CameraPivot") == null) {
			Boot.createPersistent ("Camera/CameraPivot", "CameraPivot");
		}
		if (GameObject.Find ("BtBuffSystemDebuger") == null) {
			Object.DontDestroyOnLoad (new GameObject ("BtBuffSystemDebuger").AddComponent<BtBuffSystemDebuger> ().gameObject);
		}
		DummyPVPManager bench = new GameObject ("DummyPVPManager").AddComponent<DummyPVPManager> ();
		bench.pvpID = GlobalSettings.benchReplayID;
		bench.dummyDefensePeopleList.Add (dummyPeople (9001, People.Profession.hunter, Element.fire));
		bench.dummyOfencePeopleList.Add (dummyPeople (9002, People.Profession.farmer, Element.water));
	}

	static DummyPVPManager.DummyPeopleInfo dummyPeople (int id, People.Profession profession, Element element)
	{
		DummyPVPManager.DummyPeopleInfo info = new DummyPVPManager.DummyPeopleInfo ();
		info.id = id;
		info.profession = profession;
		info.element = element;
		info.maxStamina = info.stamina = 100;
		info.ivHp = info.ivDps = info.ivProductivity = info.ivLuck = 0.5f;
		info.iLv = 1;
		return info;
	}

	/// <summary>The float text bench (view Debug/FloatTextTest) over the layer its texts float on: its button shows the float text.</summary>
	static void buildFloatTextTest ()
	{
		new GameObject ("FloatTextLayer").transform.position = Vector3.back;
		GameObject go = Object.Instantiate (Resources.Load<GameObject> ("Debug/FloatTextTest"));
		go.name = "FloatTextTest";
		go.GetComponentInChildren<UnityEngine.UI.Button> ().onClick.AddListener (go.GetComponent<FloatTextTest> ().onFloatTextShow);
	}

	/// <summary>The avatar bench (view Debug/AvatarTest): its OK button builds the villager and worker, the gender and the special look switch its panels.</summary>
	static void buildAvatarTest ()
	{
		GameObject go = Object.Instantiate (Resources.Load<GameObject> ("Debug/AvatarTest"));
		go.name = "AvatarTest";
		AvatarTest bench = go.GetComponent<AvatarTest> ();
		bench.okBtn.onClick.AddListener (bench.onOkBtn);
		bench.genderDpl.onValueChanged.AddListener (i => bench.updatePanels ());
		bench.specialChk.onValueChanged.AddListener (on => bench.updatePanels ());
	}

	/// <summary>The story stages' cave: the window manager with the stage dialogs, and the cave (PvEcaveScene) with its map and bars.</summary>
	static void buildPVE ()
	{
		Object.Instantiate (Resources.Load<GameObject> ("UI/WindowManager/PvEWindowManager")).name = "WindowManager";
		Object.Instantiate (Resources.Load<GameObject> ("PvE/PvEcaveScene")).name = "PvEcaveScene";
	}

	/// <summary>The village: the house and people layers, the window manager with its dialogs and bars, and its managers on "Managers".</summary>
	static void buildSLG ()
	{
		// The villagers walk in front of the houses (z 0) and behind the dialogs.
		new GameObject ("PeopleLayer").transform.position = Vector3.back * 0.5f;
		GameObject animationLayer = Object.Instantiate (Resources.Load<GameObject> ("UI/AnimationLayer"));
		animationLayer.name = "AnimationLayer";
		animationLayer.GetComponent<AnimationManager> ().initialize ();
		Object.Instantiate (Resources.Load<GameObject> ("UI/WindowManager/SLGWindowManager")).name = "WindowManager";
		addSocial (GameObject.Find ("WindowManager"));
		addBattle (GameObject.Find ("WindowManager"));
		addProgress (GameObject.Find ("WindowManager"));
		addHealingShrine (GameObject.Find ("WindowManager"));
		addHouseOfChiefs (GameObject.Find ("WindowManager"));
		new GameObject ("Managers").AddComponent<SLGgameManager> ();
	}

	/// <summary>
	/// The guild: the guild buildings, the animation layer, the window manager with the guild dialogs,
	/// the menu bar (its return button wired to the manager's leave) and the combat bar (its ranking
	/// button opens the guild ranking), and GuildSceneManager on "Managers". The guild hall has no
	/// building class of its own: its tap opens the hall dialog.
	/// </summary>
	static void buildGuild ()
	{
		GameObject buildings = Object.Instantiate (Resources.Load<GameObject> ("Guild/GuildBuildings"));
		buildings.name = "GuildBuildings";
		Object.Instantiate (Resources.Load<GameObject> ("UI/AnimationLayer")).name = "AnimationLayer";
		GameObject windows = Object.Instantiate (Resources.Load<GameObject> ("UI/WindowManager/GuildWindowManager"));
		windows.name = "WindowManager";
		addBattle (windows);
		GameObject managers = Object.Instantiate (Resources.Load<GameObject> ("Guild/GuildManagers"));
		managers.name = "Managers";

		GuildSceneManager guildSceneManager = managers.GetComponent<GuildSceneManager> ();
		windows.GetComponentInChildren<GuildMenuNaviBar> (true).initialize (guildSceneManager);
		windows.GetComponentInChildren<CombatNaviBar> (true).initialize ("Guild");
		Transform hall = buildings.transform.Find ("GuildHall");
		hall.GetComponent<UIGeneralHouse> ().initialize (() =>
			WindowManager.getRuntime ().open ("guildDialogs", GuildDialogs.GuildDialogEntry.hall, hall));
	}

	/// <summary>
	/// The nation war: the map of battle points, the title bar above it, the window manager with the
	/// war's bar, the situation bar (its refresh button re-reads the scores), the war's dialogs, the
	/// battle dialogs (a battle point's opponent screen) and the chat, and NationWarSceneManager on
	/// "Managers".
	/// </summary>
	static void buildNationWar ()
	{
		GameObject map = Object.Instantiate (Resources.Load<GameObject> ("NationWar/NationWarMap"));
		map.name = "NationWarMap";
		Object.Instantiate (Resources.Load<GameObject> ("NationWar/TitleBar")).name = "TitleBar";
		GameObject windows = Object.Instantiate (Resources.Load<GameObject> ("UI/WindowManager/NationWarWindowManager"));
		windows.name = "WindowManager";
		addSocial (windows);
		addBattle (windows);
		NationWarNaviBar naviBar = windows.GetComponentInChildren<NationWarNaviBar> (true);
		naviBar.chatNaviBar = windows.GetComponentInChildren<NaviBars> (true).chatNaviBar;

		NationWarSceneManager manager = new GameObject ("Managers").AddComponent<NationWarSceneManager> ();
		manager.boundary = new Rect (-6f, -2f, 12f, 8f);
		manager.nationWarMap = map.GetComponent<NationWarMap> ();
		manager.nationWarNaviBar = naviBar;
		manager.situationBar = windows.GetComponentInChildren<NationWarBattleSituationBar> (true);
		manager.situationBar.refreshBtn.GetComponent<UIScreenButton> ().target = manager.transform;
	}

	/// <summary>
	/// The PvP raid: PVPGameManager on "PVPManager", the defender's houses (a replay's defender when
	/// watching one) in a row by position with the hit points of their type and level (a defence tower
	/// in its kind's view, which holds its attack controller, fighting back), the attacker's
	/// dino before them, the soldiers' layer, the result dialog, the close button, which ends the battle,
	/// and the skill bar with its AI switch on the camera rig's bottom left.
	/// </summary>
	static void buildPVPTest ()
	{
		DatabaseManager dbm = DatabaseManager.getRuntime ();
		PVPGameManager manager = new GameObject ("PVPManager").AddComponent<PVPGameManager> ();
		new GameObject ("MeleeSoldierLayer");
		// The hit numbers float in front of the units.
		new GameObject ("FloatTextLayer").transform.position = Vector3.back;
		bool replay = dbm.pvpSetInfoObject != null && dbm.pvpSetInfoObject.pvpMode == PvpModeSet.replay && dbm.replayInfo != null;
		TribalInfoObject defender = replay ? dbm.replayInfo.defenseInfo : dbm.enemyTribeInfo;
		TribalInfoObject attacker = replay ? dbm.replayInfo.offensiveInfo : dbm.tribeInfo;
		if (defender != null) {
			foreach (HouseDynamicInfoObject house in defender.houses) {
				bool tower = PVPHouseCreateManger.checkDefenceTowerType ((HouseType)house.type);
				GameObject go = Object.Instantiate (Resources.Load<GameObject> (tower ? "PVP/" + (HouseType)house.type : "PVP/House"));
				go.name = "House" + house.id;
				go.transform.position = new Vector3 (house.positionID * 4f, 0f, 0f);
				Dictionary<int, HouseStaticInfoObject> levels;
				if (dbm.houseSettings.TryGetValue (house.type, out levels) && levels.ContainsKey (house.level)) {
					go.GetComponent<HPController> ().setMaxHP (levels [house.level].hp);
				}
				if (tower) {
					defendTower (go.GetComponent<PVPHouse> (), house, defender);
				}
			}
		}
		if (attacker != null && attacker.dinos.Count > 0) {
			GameObject dino = Object.Instantiate (Resources.Load<GameObject> ("PVP/Dino"));
			dino.name = "Dino";
			dino.transform.position = new Vector3 (-4f, 0f, 0f);
			Dino data = dino.GetComponent<Dino> ();
			data.updateDynamicData (attacker.dinos [0]);
			if (data.maxHP > 0) {
				dino.GetComponent<HPController> ().setMaxHP (data.maxHP);
			}
		}
		Object.Instantiate (Resources.Load<GameObject> ("UI/PVP/BattleResultDialog")).name = "BattleResultDialog";
		add<UIEventListener> ("UI/PVP/CloseButton", manager).OnTapDelegateList += manager.closeButtonTap;
		add<PVPSkillUI> ("UI/PVP/PVPSkillUI", GameObject.Find ("CameraPivot/UIAnchors/BottomLeft").transform);
	}

	/// <summary>A defence tower fights back with the attack its defenders give it (their dps together) and their element.</summary>
	static void defendTower (PVPHouse tower, HouseDynamicInfoObject house, TribalInfoObject defender)
	{
		tower.isDefenceTower = true;
		foreach (int id in house.defendedAreaPeopleSequence) {
			People people = defender.people.Find (x => x.id == id);
			tower.dps += people != null ? people.dps : 0;
		}
		tower.element = PVPDino.elementName (Tower.getElement (house.defendedAreaPeopleSequence, defender));
	}

	/// <summary>
	/// The battle dialogs (combat mode, opponent, battle log) beside a scene's other dialog groups, at
	/// the depth of the screen's anchors, where the opponent screen pins its groups in front of itself.
	/// </summary>
	static void addBattle (GameObject windows)
	{
		add<Transform> ("UI/PVP/PvPDialogs", windows.transform, Vector3.zero);
	}

	/// <summary>The arena: DVDGameManager on "Manager" with its sounds and the arena UI builds the rest and runs the fight; the music plays on the camera.</summary>
	static void buildDVD ()
	{
		GameObject pivot = GameObject.Find ("CameraPivot");
		if (pivot.GetComponent<BGMspeaker> () == null) {
			pivot.AddComponent<BGMspeaker> ();
		}
		GameObject manager = new GameObject ("Manager");
		manager.AddComponent<SFXPlayer> ();
		GameObject ui = Object.Instantiate (Resources.Load<GameObject> ("UI/DVD/DVDUI"));
		ui.name = "DVDUI";
		manager.AddComponent<DVDGameManager> ().uiController = ui.GetComponent<DVDUIController> ();
	}

	/// <summary>
	/// Friends and chat in a scene's window manager: the chat dialogs beside the other groups, the
	/// chat bar with the navigation bars, and the main menu, the friend and villager list dialogs and the
	/// villager status in the menu dialogs when there are any.
	/// </summary>
	static void addSocial (GameObject windows)
	{
		add<Transform> ("UI/Chat/ChatDialogs", windows.transform);
		NaviBars naviBars = windows.GetComponentInChildren<NaviBars> (true);
		if (naviBars != null) {
			naviBars.chatNaviBar = add<ChatNaviBar> ("UI/Chat/ChatNaviBar", naviBars);
			naviBars.chatNaviBar.initialize ();
			naviBars.chatNaviBar.show ();
		}
		MenuDialogs menuDialogs = windows.GetComponentInChildren<MenuDialogs> (true);
		if (menuDialogs != null) {
			// In front of the camera filter that the menu flows show at -5 behind their dialogs.
			menuDialogs.friendDialog = add<FriendDialog> ("UI/Friend/FriendDialog", menuDialogs, new Vector3 (0f, 0f, -6.1f));
			menuDialogs.peopleListDialog = add<PeopleListDialog> ("UI/PeopleList/PeopleListDialog", menuDialogs, new Vector3 (0f, 0f, -6.1f));
			// The main menu leads to both; a villager's status shows over the list's second filter (-8).
			menuDialogs.mainMenuDialog = add<UIDialog> ("UI/Menu/MainMenuDialog", menuDialogs, new Vector3 (0f, 0f, -6.1f));
			menuDialogs.villagerStatusDialog = add<VillagerStatusDialog> ("UI/PeopleList/VillagerStatusDialog", menuDialogs, new Vector3 (0f, 0f, -8.1f));
		}
	}

	/// <summary>
	/// The ranked battles' chest progress in the combat mode dialog; the player rankings, the guilds to join and
	/// the time-limited missions in the menu dialogs, in front of the camera filter the menu flows show.
	/// </summary>
	static void addProgress (GameObject windows)
	{
		// The ranked battles' chest progress below the combat modes, its reward table in front of them.
		CombatModeSelectDialog combatModes = windows.GetComponentInChildren<CombatModeSelectDialog> (true);
		if (combatModes != null) {
			GameObject progress = Object.Instantiate (Resources.Load<GameObject> ("UI/PVP/RankRewardProgressDisplay"));
			progress.transform.SetParent (combatModes.transform, false);
			progress.transform.localPosition = new Vector3 (0f, -1.8f, -0.1f);
			combatModes.rankRewardProgressDisplay = progress.GetComponent<RankRewardProgressDisplay> ();
			GameObject table = Object.Instantiate (Resources.Load<GameObject> ("UI/PVP/RankRewardInfoDisplay"));
			table.transform.SetParent (combatModes.transform, false);
			table.transform.localPosition = new Vector3 (0f, 0f, -0.5f);
			combatModes.rankRewardInfoDisplay = table.GetComponent<RankRewardInfoDisplay> ();
		}
		MenuDialogs menuDialogs = windows.GetComponentInChildren<MenuDialogs> (true);
		if (menuDialogs != null) {
			menuDialogs.rankingDialog = add<UIDialog> ("UI/Ranking/RankingDialog", menuDialogs, new Vector3 (0f, 0f, -6.1f));
			menuDialogs.guildRecommandDialog = add<UIDialog> ("UI/GuildDialog/GuildRecommandDialog", menuDialogs, new Vector3 (0f, 0f, -6.1f));
			menuDialogs.timeLimitedMissionDialog = add<TimeLimitedMissionDialog> ("UI/Mission/TimeLimitedMissionDialog", menuDialogs, new Vector3 (0f, 0f, -6.1f));
		}
	}

	/// <summary>
	/// The healing shrine's, the watchtower's and the evo workshop's dialogs and the exploration rewards
	/// among the house dialogs, which open them for their buildings, and the arena zoo's choice of dino
	/// in front of the zoo's dialog.
	/// </summary>
	static void addHealingShrine (GameObject windows)
	{
		HouseDialogs houseDialogs = windows.GetComponentInChildren<HouseDialogs> (true);
		if (houseDialogs != null) {
			houseDialogs.healingShrineDlg = add<HealingShrineDialog> ("UI/HouseDialog/HealingShrineDialog", houseDialogs);
			houseDialogs.watchtowerDlg = add<WatchtowerDialog> ("UI/HouseDialog/WatchtowerDialog", houseDialogs);
			houseDialogs.evoWorkshopDlg = add<EvoWorkshopDialog> ("UI/HouseDialog/EvoWorkshopDialog", houseDialogs);
			houseDialogs.exploreRewardsDlg = add<ExploreRewardsDialog> ("UI/HouseDialog/ExploreRewardsDialog", houseDialogs, new Vector3 (0f, 0f, -6f));
			UIDialog.create ("UI/HouseDialog/ArenaEditDialog", houseDialogs, new Vector3 (0f, 0f, -5.5f));
		}
	}

	/// <summary>Instantiates a view under a parent, named after its file, at a world position when one is given.</summary>
	static T add<T> (string view, Component parent, Vector3? position = null) where T : Component
	{
		GameObject go = Object.Instantiate (Resources.Load<GameObject> (view));
		go.name = view.Substring (view.LastIndexOf ('/') + 1);
		go.transform.SetParent (parent.transform, false);
		if (position.HasValue) {
			go.transform.position = position.Value;
		}
		return go.GetComponent<T> ();
	}

	/// <summary>The house of chiefs' dialog among the menu dialogs, in front of the camera filter the menu flows show.</summary>
	static void addHouseOfChiefs (GameObject windows)
	{
		MenuDialogs menuDialogs = windows.GetComponentInChildren<MenuDialogs> (true);
		if (menuDialogs != null) {
			menuDialogs.houseOfChiefsDialog = add<HouseOfChiefsDialog> ("UI/HouseOfChiefs/HouseOfChiefsDialog", menuDialogs, new Vector3 (0f, 0f, -6.1f));
		}
	}
}
