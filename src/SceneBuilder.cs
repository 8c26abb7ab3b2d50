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
		SceneManager.Builders ["PVPTest"] = buildPVPTest;
		SceneManager.Builders ["DVD"] = buildDVD;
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
	/// The PvP raid: PVPGameManager on "PVPManager", the defender's houses (a replay's defender when
	/// watching one) in a row by position with the hit points of their type and level, the attacker's
	/// dino before them, the soldiers' layer and the result dialog.
	/// </summary>
	static void buildPVPTest ()
	{
		DatabaseManager dbm = DatabaseManager.getRuntime ();
		new GameObject ("PVPManager").AddComponent<PVPGameManager> ();
		new GameObject ("MeleeSoldierLayer");
		bool replay = dbm.pvpSetInfoObject != null && dbm.pvpSetInfoObject.pvpMode == PvpModeSet.replay && dbm.replayInfo != null;
		TribalInfoObject defender = replay ? dbm.replayInfo.defenseInfo : dbm.enemyTribeInfo;
		TribalInfoObject attacker = replay ? dbm.replayInfo.offensiveInfo : dbm.tribeInfo;
		if (defender != null) {
			foreach (HouseDynamicInfoObject house in defender.houses) {
				GameObject go = Object.Instantiate (Resources.Load<GameObject> ("PVP/House"));
				go.name = "House" + house.id;
				go.transform.position = new Vector3 (house.positionID * 4f, 0f, 0f);
				Dictionary<int, HouseStaticInfoObject> levels;
				if (dbm.houseSettings.TryGetValue (house.type, out levels) && levels.ContainsKey (house.level)) {
					go.GetComponent<HPController> ().setMaxHP (levels [house.level].hp);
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
	}

	/// <summary>The battle dialogs (combat mode, opponent, battle log) beside a scene's other dialog groups.</summary>
	static void addBattle (GameObject windows)
	{
		GameObject pvp = Object.Instantiate (Resources.Load<GameObject> ("UI/PVP/PvPDialogs"));
		pvp.name = "PvPDialogs";
		pvp.transform.SetParent (windows.transform, false);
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
	/// chat bar with the navigation bars, and the friend and villager list dialogs in the menu dialogs when
	/// there are any.
	/// </summary>
	static void addSocial (GameObject windows)
	{
		GameObject chat = Object.Instantiate (Resources.Load<GameObject> ("UI/Chat/ChatDialogs"));
		chat.name = "ChatDialogs";
		chat.transform.SetParent (windows.transform, false);
		NaviBars naviBars = windows.GetComponentInChildren<NaviBars> (true);
		if (naviBars != null) {
			GameObject chatBar = Object.Instantiate (Resources.Load<GameObject> ("UI/Chat/ChatNaviBar"));
			chatBar.name = "ChatNaviBar";
			chatBar.transform.SetParent (naviBars.transform, false);
			naviBars.chatNaviBar = chatBar.GetComponent<ChatNaviBar> ();
			naviBars.chatNaviBar.initialize ();
			naviBars.chatNaviBar.show ();
		}
		MenuDialogs menuDialogs = windows.GetComponentInChildren<MenuDialogs> (true);
		if (menuDialogs != null) {
			GameObject friends = Object.Instantiate (Resources.Load<GameObject> ("UI/Friend/FriendDialog"));
			friends.name = "FriendDialog";
			friends.transform.SetParent (menuDialogs.transform, false);
			// In front of the camera filter that the menu flows show at -5 behind their dialogs.
			friends.transform.position = new Vector3 (0f, 0f, -6.1f);
			menuDialogs.friendDialog = friends.GetComponent<FriendDialog> ();
			GameObject people = Object.Instantiate (Resources.Load<GameObject> ("UI/PeopleList/PeopleListDialog"));
			people.name = "PeopleListDialog";
			people.transform.SetParent (menuDialogs.transform, false);
			people.transform.position = new Vector3 (0f, 0f, -6.1f);
			menuDialogs.peopleListDialog = people.GetComponent<PeopleListDialog> ();
		}
	}

	/// <summary>The player rankings in the menu dialogs, in front of the camera filter the menu flows show.</summary>
	static void addProgress (GameObject windows)
	{
		MenuDialogs menuDialogs = windows.GetComponentInChildren<MenuDialogs> (true);
		if (menuDialogs != null) {
			GameObject ranking = Object.Instantiate (Resources.Load<GameObject> ("UI/Ranking/RankingDialog"));
			ranking.name = "RankingDialog";
			ranking.transform.SetParent (menuDialogs.transform, false);
			ranking.transform.position = new Vector3 (0f, 0f, -6.1f);
			menuDialogs.rankingDialog = ranking.GetComponent<UIDialog> ();
		}
	}
}
