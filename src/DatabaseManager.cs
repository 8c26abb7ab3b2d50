using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The game's data and its link to the server, on the persistent "Database" object. Each frame it runs
/// the command queue: the first waiting command's execute() as a coroutine, then clears completed ones.
/// </summary>
public partial class DatabaseManager : MonoBehaviour
{
	public static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	public const long millisecondsPerDay = 86400000L;
	/// <summary>Server time minus local UTC time, in milliseconds; set from each reply.</summary>
	public static long timeDiff;

	/// <summary>Server time now, in milliseconds since 1970.</summary>
	public static long now
	{
		get { return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds + timeDiff; }
	}

	/// <summary>The next weekly reset, in UTC.</summary>
	public static DateTime nextWeeklyResetTime
	{
		get
		{
			DatabaseManager db = getRuntime();
			DateTime reset = today.Date.AddHours(db.weeklyResetHour);
			int days = ((int)db.weeklyResetDay - (int)reset.DayOfWeek + 7) % 7;
			reset = reset.AddDays(days);
			if (reset <= today)
			{
				reset = reset.AddDays(7);
			}
			return reset.ToUniversalTime();
		}
	}

	/// <summary>Server time now as a local date and time.</summary>
	public static DateTime today
	{
		get { return Jan1st1970.AddMilliseconds(now).ToLocalTime(); }
	}

	public CommandQueue commandQueue = new CommandQueue();
	public string locale = "zh-TW";
	/// <summary>The member's id, kept on the device; -1 before one is registered.</summary>
	public int id = -1;
	public string loginHash = string.Empty;
	/// <summary>The member's own record, from login.</summary>
	public FriendInfoObject userInfo = new FriendInfoObject();
	/// <summary>The game server the member plays on, from readGameServerInfo.</summary>
	public GameServerInfoObject gameServerInfo = new GameServerInfoObject();
	public Notifier notifier = new Notifier();
	/// <summary>Sound on or off; member data kept on this device.</summary>
	public SettingsInfoObject gameSettings = new SettingsInfoObject();
	/// <summary>The dino put in the house of chiefs, while it is there.</summary>
	public DinoDynamicInfoObject hocPlaceDino;
	/// <summary>When the week's rankings reset: a day of the week and an hour, from the static data.</summary>
	public DayOfWeek weeklyResetDay = DayOfWeek.Sunday;
	public int weeklyResetHour;
	JsonData localeData;

	public int memberId
	{
		get { return id; }
	}

	public static DatabaseManager getRuntime()
	{
		GameObject db = GameObject.Find("Database");
		return db == null ? null : db.GetComponent<DatabaseManager>();
	}

	/// <summary>Reads the member's id and the member data kept on this device.</summary>
	public void initialize()
	{
		id = PlayerPrefs.GetInt("memberId", -1);
		loadMemberData();
	}

	/// <summary>
	/// The boot's calls: the server's address from the settings, the locale texts, the version check,
	/// the game server, then the member's log-in; then the village.
	/// </summary>
	public IEnumerator startUp()
	{
		DBCommandBase.serverURL = GlobalSettings.proxy;
		AssetBundleResources bundles = AssetBundleResources.getRuntime();
		yield return StartCoroutine(bundles.initialize(this));
		yield return StartCoroutine(bundles.loadLocaleData());

		bool needUpdate = false;
		string updateLink = string.Empty;
		yield return StartCoroutine(this.versionCheck(GlobalSettings.version, r => needUpdate = r, l => updateLink = l));
		if (needUpdate)
		{
			// This version may not play on: the player is sent to get the new one.
			yield return StartCoroutine(SystemDialog.confirmDialog(localeString("connection", "versionError")));
			Application.OpenURL(updateLink);
			yield break;
		}
		yield return StartCoroutine(this.readGameServerInfo());
		yield return StartCoroutine(logIn());
		// The battle buffs (raid and arena) come in their own data bundle.
		yield return StartCoroutine(bundles.loadPvpBuffData());
		LoadingScreen.loadNextScene("SLG");
	}

	/// <summary>
	/// Registers a member for a new device, or checks the one kept (a refused id registers anew),
	/// logs in, then reads the static data and the tribe. A failed log-in reboots after saying so.
	/// </summary>
	IEnumerator logIn()
	{
		if (id != -1)
		{
			int back = 0;
			yield return StartCoroutine(this.checkMemberId(id, c => back = c, items => { }));
			if (back == (int)ResponseType.ErrorType.memberIDfailed)
			{
				id = -1;
			}
		}
		if (id == -1)
		{
			yield return StartCoroutine(this.devRegister());
		}
		loginHash = string.Empty;
		yield return StartCoroutine(this.login());
		if (string.IsNullOrEmpty(loginHash))
		{
			yield return StartCoroutine(SystemDialog.confirmDialog(localeString("connection", "loginFailed")));
			reboot();
			yield break;
		}
		loadMemberData();
		// The mission center reads the mission settings of the static data and checks the rows against the tribe.
		missionCenter.initiailze(this);
		yield return StartCoroutine(this.readStaticData(DBCommandBase.API.all));
		yield return StartCoroutine(this.readTribalInfo());
		yield return StartCoroutine(this.readTasks(missionCenter));
	}

	/// <summary>Sends an error report of the client to the server.</summary>
	public void sendErrorLogCommand(string errorLog)
	{
		commandQueue.push(new DBCsendErrorLog(this, errorLog));
	}

	/// <summary>Reads the tribe again and goes back to the village.</summary>
	public static void softRestart()
	{
		DatabaseManager dbm = getRuntime();
		dbm.StartCoroutine(dbm.restart(false));
	}

	/// <summary>Logs in again, reads everything anew and goes back to the village.</summary>
	public static void hardRestart()
	{
		DatabaseManager dbm = getRuntime();
		dbm.StartCoroutine(dbm.restart(true));
	}

	/// <summary>Starts the whole game again, as if it had just been opened.</summary>
	public static void reboot()
	{
		Boot.reboot();
	}

	IEnumerator restart(bool logInAgain)
	{
		commandQueue.clear();
		if (logInAgain)
		{
			yield return StartCoroutine(logIn());
		}
		else
		{
			yield return StartCoroutine(this.readTribalInfo());
		}
		LoadingScreen.loadNextScene("SLG");
	}

	/// <summary>Hands each part of the static data to the part of the game that reads it.</summary>
	public void setStaticData(JsonData data)
	{
		weeklyResetDay = (DayOfWeek)JsonToValue.Int(data, "weeklyResetDay", (int)weeklyResetDay);
		weeklyResetHour = JsonToValue.Int(data, "weeklyResetHour", weeklyResetHour);
		setVillageStaticData(data);
		setDinoStaticData(data);
		loadBattleSettings(data);
		loadPvEStages(data);
		setGuildStaticData(data);
		setStoreStaticData(data);
		setProgressStaticData(data);
	}

	/// <summary>One command at a time: the queue's first waiting command starts once none is executing.</summary>
	void Update()
	{
		if (commandQueue.countExecutingCommand() == 0)
		{
			DBCommandBase cmd = commandQueue.firstWaitingCommand();
			if (cmd != null)
			{
				cmd.executing = DBCommandBase.Status.executing;
				StartCoroutine(cmd.execute());
			}
		}
		commandQueue.clearCompletedCommand();
		inspectMissionResetTime();
	}

	/// <summary>
	/// Takes the locale texts: Locale_STR is a JSON tree of strings, NPClines the villagers' gossip
	/// by topic (kept under "gossip"), Cutscenes the cutscenes' lines.
	/// </summary>
	public void getLocaleData(string localeStr, string npcLines, string cutscenes)
	{
		localeData = JsonMapper.ToObject(localeStr);
		if (!string.IsNullOrEmpty(npcLines))
		{
			localeData["gossip"] = JsonMapper.ToObject(npcLines);
		}
		setCutscenes(cutscenes);
	}

	/// <summary>
	/// The text at a path of keys in the locale tree; the path itself where it has none. A text that
	/// has texts below it (the button "growing" and "growing.title") is its group's empty key.
	/// </summary>
	public string localeString(params object[] keys)
	{
		JsonData node = localeData;
		foreach (object key in keys)
		{
			string k = key.ToString();
			if (node == null || !node.IsObject || !((IDictionary)node).Contains(k))
			{
				return string.Join(".", Array.ConvertAll(keys, x => x.ToString()));
			}
			node = node[k];
		}
		if (node.IsObject && ((IDictionary)node).Contains(""))
			node = node[""];
		return node.IsString ? (string)node : node.ToJson();
	}

	/// <summary>The text at a path of keys with its "{0}" replaced by the value.</summary>
	public string localeStringWithValue(object value, params object[] keys)
	{
		return localeString(keys).Replace("{0}", value.ToString());
	}

	/// <summary>
	/// Keeps the member's own data on this device: chat choices, hints seen, the pending deposit and
	/// the guild last left.
	/// </summary>
	public void updateMemberData()
	{
		JsonData data = new JsonData();
		data["preferredChannelName"] = preferredChannelName;
		data["silentChat"] = silentChat;
		data["hideJoinLeaveMessage"] = hideJoinLeaveMessage;
		data["hideNewDinoMessage"] = hideNewDinoMessage;
		data["hideHocEnhanceMessage"] = hideHocEnhanceMessage;
		data["prvGuildName"] = prvGuildName;
		data["currentDepositId"] = currentDepositId;
		data["hocExpiredNotified"] = hocExpiredNotified;
		data["exploreUnlockZone"] = exploreUnlockZone;
		data["evoItemUnlock"] = evoItemUnlock;
		data["watchtowerTutorialShow"] = watchtowerTutorialShow;
		data["gameSettings"] = gameSettings.ToJson();
		JsonData hints = new JsonData();
		hints.SetJsonType(JsonType.Object);
		foreach (KeyValuePair<int, bool> hint in houseNewSpaceUnlockHint)
		{
			hints[hint.Key.ToString()] = hint.Value;
		}
		data["houseNewSpaceUnlockHint"] = hints;
		PlayerPrefs.SetString("memberData_" + id, data.ToJson());
		PlayerPrefs.Save();
	}

	void loadMemberData()
	{
		string text = PlayerPrefs.GetString("memberData_" + id, string.Empty);
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		JsonData data = JsonMapper.ToObject(text);
		preferredChannelName = JsonToValue.String(data, "preferredChannelName", preferredChannelName);
		silentChat = JsonToValue.Bool(data, "silentChat", silentChat);
		hideJoinLeaveMessage = JsonToValue.Bool(data, "hideJoinLeaveMessage", hideJoinLeaveMessage);
		hideNewDinoMessage = JsonToValue.Bool(data, "hideNewDinoMessage", hideNewDinoMessage);
		hideHocEnhanceMessage = JsonToValue.Bool(data, "hideHocEnhanceMessage", hideHocEnhanceMessage);
		prvGuildName = JsonToValue.String(data, "prvGuildName", prvGuildName);
		currentDepositId = JsonToValue.Int(data, "currentDepositId", currentDepositId);
		hocExpiredNotified = JsonToValue.Bool(data, "hocExpiredNotified", hocExpiredNotified);
		exploreUnlockZone = JsonToValue.Bool(data, "exploreUnlockZone", exploreUnlockZone);
		evoItemUnlock = JsonToValue.Bool(data, "evoItemUnlock", evoItemUnlock);
		watchtowerTutorialShow = JsonToValue.Bool(data, "watchtowerTutorialShow", watchtowerTutorialShow);
		if (data.Contains("gameSettings"))
		{
			gameSettings = new SettingsInfoObject(data["gameSettings"]);
		}
		houseNewSpaceUnlockHint.Clear();
		if (data.Contains("houseNewSpaceUnlockHint"))
		{
			foreach (string key in data["houseNewSpaceUnlockHint"].Keys)
			{
				houseNewSpaceUnlockHint[int.Parse(key)] = (bool)data["houseNewSpaceUnlockHint"][key];
			}
		}
	}
}
