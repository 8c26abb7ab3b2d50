using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The village part of the game's data: the player's tribe, its mailbox, the house, profession,
/// production and discovery settings of the static data, the house of chiefs lists, and the
/// figures and look-ups the village screens use.
/// </summary>
public partial class DatabaseManager
{
	/// <summary>
	/// Item codes: counters up to 15 and 21..27 (the resources) and 91..99 go straight onto the
	/// tribe; the others name the major kind of a range of codes (see ItemInfoObject.getMajorType).
	/// </summary>
	public enum ItemType
	{
		none = 0,
		coin = 1,
		soulGem = 2,
		summonPoint = 3,
		friendlyPoint = 4,
		exp = 5,
		clover = 6,
		bandPoint = 7,
		rank = 8,
		freebieToken = 9,
		hocPoint = 10,
		meat = 21,
		grass = 22,
		fish = 23,
		shell = 24,
		wood = 25,
		stone = 26,
		honey = 27,
		arenaPoint = 91,
		arenaRank = 92,
		nationWarScore = 93,
		rune = 100,
		growthItem = 500,
		dinoEggShred = 1000,
		dinoEgg = 2000,
		battleItem = 3000,
		itemManualBook = 3500,
		peopleEquipment = 4000,
		peopleCreate = 5000,
		dinoSkin = 10000,
		soulBone = 100000,

		Coin = coin,
		Soulgem = soulGem
	}

	/// <summary>What the tribe gains experience for; the value indexes eventExp.</summary>
	public enum EventType
	{
		createHouse = 1,
		createZoo = 2,
		upHouse = 3,
		growDino = 4,
		evoluteDino = 5,
		tributeDino = 6
	}

	/// <summary>What a blessing of the totem raises.</summary>
	public enum BlessingEffect
	{
		none,
		houseProfit,
		dinoAtk,
		dinoHp,
		produceSpeed
	}

	/// <summary>How many buildings of each kind a tribe level allows.</summary>
	public class BuildLimit
	{
		public int level;
		public int dinoZoo;
		public Dictionary<HouseType, int> limits = new Dictionary<HouseType, int>();

		public BuildLimit(JsonData json)
		{
			level = JsonToValue.Int(json, "level", -1);
			dinoZoo = JsonToValue.Int(json, "dinoZoo", 0);
			foreach (HouseType type in Enum.GetValues(typeof(HouseType)))
				limits[type] = JsonToValue.Int(json, type.ToString(), 0);
			limits[HouseType.dinoZoo] = dinoZoo;
		}

		public int getLimit(HouseType type)
		{
			int n;
			return limits.TryGetValue(type, out n) ? n : 0;
		}
	}

	// ---- the player's tribe ------------------------------------------------
	public TribalInfoObject tribeInfo = new TribalInfoObject();
	public Mailbox mailbox = new Mailbox();
	public List<PvPlogSummaryInfoObject> pvpDefenderRaidLogs = new List<PvPlogSummaryInfoObject>();
	public List<PvPlogSummaryInfoObject> pvpDefenderRankLogs = new List<PvPlogSummaryInfoObject>();
	/// <summary>The formulas the tribe has learned, by item id.</summary>
	public List<int> formulaList = new List<int>();
	/// <summary>Houses that have a new living place to show, by house id.</summary>
	public Dictionary<int, bool> houseNewSpaceUnlockHint = new Dictionary<int, bool>();
	/// <summary>A new explore zone or evolution item was unlocked and not yet seen.</summary>
	public bool exploreUnlockZone;
	public bool evoItemUnlock;
	public bool watchtowerTutorialShow;

	public MissionCenter missionCenter
	{
		get { return GetComponent<MissionCenter>(); }
	}

	public SocialHub socialHub
	{
		get
		{
			SocialHub hub = GetComponent<SocialHub>();
			return hub != null ? hub : gameObject.AddComponent<SocialHub>();
		}
	}

	// ---- village settings (static data) ---------------------------------------
	/// <summary>By house type, then level.</summary>
	public Dictionary<int, Dictionary<int, HouseStaticInfoObject>> houseSettings = new Dictionary<int, Dictionary<int, HouseStaticInfoObject>>();
	/// <summary>By tribe level.</summary>
	public Dictionary<int, BuildLimit> buildLimit = new Dictionary<int, BuildLimit>();
	/// <summary>What each further house slot costs, by the slot count it makes.</summary>
	public Dictionary<int, LivingAreaRequirement> spaceRequirement = new Dictionary<int, LivingAreaRequirement>();
	public Dictionary<HouseType, Dictionary<int, LivingAreaRequirement>> livingAreaRequirements = new Dictionary<HouseType, Dictionary<int, LivingAreaRequirement>>();
	public Dictionary<HouseType, Dictionary<int, DefenseAreaRequirement>> defenseAreaRequirements = new Dictionary<HouseType, Dictionary<int, DefenseAreaRequirement>>();
	public Dictionary<int, ProduceSetting> produceSetting = new Dictionary<int, ProduceSetting>();
	public List<ProductionMultiplesSetting> produceMultiplesSettings = new List<ProductionMultiplesSetting>();
	public Dictionary<People.Profession, People.Setting> professionSettings = new Dictionary<People.Profession, People.Setting>();
	public Dictionary<ItemType, PeopleEquipmentSetting> peopleEquipmentSettings = new Dictionary<ItemType, PeopleEquipmentSetting>();
	public List<PeopleILvBonusSetting> peopleILvBonusSettings = new List<PeopleILvBonusSetting>();
	public Dictionary<int, SpecialAvatarSetting> specialAvatarSettings = new Dictionary<int, SpecialAvatarSetting>();
	public Dictionary<BlessingID, BlessingStaticInfoObject> blessingSettings = new Dictionary<BlessingID, BlessingStaticInfoObject>();
	/// <summary>By discovery id, then level.</summary>
	public Dictionary<int, Dictionary<int, DiscoveryStaticInfoObject>> discoverStaticInfoObject = new Dictionary<int, Dictionary<int, DiscoveryStaticInfoObject>>();
	/// <summary>Exp a tribe needs to reach each level, indexed by that level.</summary>
	public int[] expLimit = new int[0];
	/// <summary>Exp for each EventType.</summary>
	public int[] eventExp = new int[0];
	/// <summary>How long a villager without stamina stays before leaving, in ms.</summary>
	public long peopleStaminaExhaustedKeepTime = millisecondsPerDay;
	public int dinoMaxStamina;
	/// <summary>Honey for filling a villager's stamina.</summary>
	public int peopleFullStaminaHoneyCost;
	/// <summary>Friendly points for finishing a friend's event.</summary>
	public int friendFinishYourEventFriendPoint;

	/// <summary>
	/// Takes the village part of the static data, each only when its key is there: "houses",
	/// "buildLimits", "spaceRequirements", "livingAreaRequirements", "defenseAreaRequirements",
	/// "produces" (keyed by their "produceId"), "produceMultiples", "professions", "peopleEquipments",
	/// "peopleILvBonus", "specialAvatars", "blessings", "discoveries", "expLimit", "eventExp" and the
	/// single numbers named as their fields.
	/// </summary>
	public void setVillageStaticData(JsonData data)
	{
		foreach (JsonData row in rows(data, "houses"))
		{
			HouseStaticInfoObject house = new HouseStaticInfoObject(row);
			if (!houseSettings.ContainsKey(house.type))
				houseSettings[house.type] = new Dictionary<int, HouseStaticInfoObject>();
			houseSettings[house.type][house.level] = house;
		}
		foreach (JsonData row in rows(data, "buildLimits"))
		{
			BuildLimit limit = new BuildLimit(row);
			buildLimit[limit.level] = limit;
		}
		foreach (JsonData row in rows(data, "spaceRequirements"))
		{
			LivingAreaRequirement need = new LivingAreaRequirement(row);
			spaceRequirement[need.slotID] = need;
		}
		foreach (JsonData row in rows(data, "livingAreaRequirements"))
		{
			LivingAreaRequirement need = new LivingAreaRequirement(row);
			if (!livingAreaRequirements.ContainsKey(need.type))
				livingAreaRequirements[need.type] = new Dictionary<int, LivingAreaRequirement>();
			livingAreaRequirements[need.type][need.slotID] = need;
		}
		foreach (JsonData row in rows(data, "defenseAreaRequirements"))
		{
			DefenseAreaRequirement need = new DefenseAreaRequirement(row);
			if (!defenseAreaRequirements.ContainsKey(need.type))
				defenseAreaRequirements[need.type] = new Dictionary<int, DefenseAreaRequirement>();
			defenseAreaRequirements[need.type][need.slotID] = need;
		}
		foreach (JsonData row in rows(data, "produces"))
			produceSetting[JsonToValue.Int(row, "produceId", -1)] = new ProduceSetting(row);
		if (data.Contains("produceMultiples"))
		{
			produceMultiplesSettings.Clear();
			foreach (JsonData row in rows(data, "produceMultiples"))
				produceMultiplesSettings.Add(new ProductionMultiplesSetting(row));
		}
		foreach (JsonData row in rows(data, "professions"))
		{
			People.Setting setting = new People.Setting(row);
			professionSettings[setting.id] = setting;
		}
		foreach (JsonData row in rows(data, "peopleEquipments"))
		{
			PeopleEquipmentSetting equipment = new PeopleEquipmentSetting(row);
			peopleEquipmentSettings[equipment.id] = equipment;
		}
		if (data.Contains("peopleILvBonus"))
		{
			peopleILvBonusSettings.Clear();
			foreach (JsonData row in rows(data, "peopleILvBonus"))
				peopleILvBonusSettings.Add(new PeopleILvBonusSetting(row));
		}
		foreach (JsonData row in rows(data, "specialAvatars"))
		{
			SpecialAvatarSetting avatar = new SpecialAvatarSetting(row);
			specialAvatarSettings[avatar.avatarID] = avatar;
		}
		foreach (JsonData row in rows(data, "blessings"))
		{
			BlessingStaticInfoObject blessing = new BlessingStaticInfoObject(row);
			blessingSettings[blessing.id] = blessing;
		}
		foreach (JsonData row in rows(data, "discoveries"))
		{
			DiscoveryStaticInfoObject zone = new DiscoveryStaticInfoObject(row);
			if (!discoverStaticInfoObject.ContainsKey(zone.id))
				discoverStaticInfoObject[zone.id] = new Dictionary<int, DiscoveryStaticInfoObject>();
			discoverStaticInfoObject[zone.id][zone.level] = zone;
		}
		expLimit = JsonToValue.IntArray(data, "expLimit", expLimit);
		eventExp = JsonToValue.IntArray(data, "eventExp", eventExp);
		peopleStaminaExhaustedKeepTime = JsonToValue.Long(data, "peopleStaminaExhaustedKeepTime", peopleStaminaExhaustedKeepTime);
		dinoMaxStamina = JsonToValue.Int(data, "dinoMaxStamina", dinoMaxStamina);
		peopleFullStaminaHoneyCost = JsonToValue.Int(data, "peopleFullStaminaHoneyCost", peopleFullStaminaHoneyCost);
		friendFinishYourEventFriendPoint = JsonToValue.Int(data, "friendFinishYourEventFriendPoint", friendFinishYourEventFriendPoint);
		assistanceNumLimit = JsonToValue.Int(data, "assistanceNumLimit", assistanceNumLimit);
	}

	/// <summary>
	/// Takes the house of chiefs' lists of the tribe data: "hocAssistance" (the players whose dinos
	/// can be boosted), "hocMyAssistedLogs" (the player's boosts) and "hocAllAssistedLogs" (everyone's,
	/// shown one after another from the last).
	/// </summary>
	public void setHocLists(JsonData data)
	{
		hocAssistanceList.Clear();
		foreach (JsonData row in rows(data, "hocAssistance"))
			hocAssistanceList.Add(new HouseOfChiefsAssistInfoObject(row));
		hocMyAssistedLogList.Clear();
		foreach (JsonData row in rows(data, "hocMyAssistedLogs"))
			hocMyAssistedLogList.Add(new HouseOfChiefsLogInfoObject(row));
		hocAllAssistedLogList.Clear();
		foreach (JsonData row in rows(data, "hocAllAssistedLogs"))
			hocAllAssistedLogList.Add(new HouseOfChiefsLogInfoObject(row));
		hocAllAssistedLogShowIndex = hocAllAssistedLogList.Count - 1;
	}

	/// <summary>The rows of a list in the static data; none when the key is missing.</summary>
	static IEnumerable<JsonData> rows(JsonData data, string key)
	{
		if (data == null || !data.Contains(key) || !data[key].IsArray)
			yield break;
		for (int i = 0; i < data[key].Count; i++)
			yield return data[key][i];
	}

	// ---- house of chiefs ---------------------------------------------------
	public int assistanceNumLimit;
	public List<HouseOfChiefsAssistInfoObject> hocAssistanceList = new List<HouseOfChiefsAssistInfoObject>();
	public List<HouseOfChiefsLogInfoObject> hocMyAssistedLogList = new List<HouseOfChiefsLogInfoObject>();
	public List<HouseOfChiefsLogInfoObject> hocAllAssistedLogList = new List<HouseOfChiefsLogInfoObject>();
	/// <summary>Which entry of hocAllAssistedLogList the log shows; counts down, -1 when all were shown.</summary>
	public int hocAllAssistedLogShowIndex = -1;
	public bool hocExpiredNotified;
	/// <summary>When the daily boosts of the house of chiefs are given back (ms since 1970).</summary>
	public long hocResetTime;

	/// <summary>
	/// Gives the daily boosts back once the reset time has passed, and sets the next one. The first
	/// look only sets it: the boosts read from the server count for today.
	/// </summary>
	public void inspectResetTime()
	{
		if (now < hocResetTime)
			return;
		if (hocResetTime > 0 && tribeInfo.hocMemberInfo != null)
			tribeInfo.hocMemberInfo.assistanceNum = 0;
		long dayStart = now - now % millisecondsPerDay;
		hocResetTime = dayStart + millisecondsPerDay;
	}


	// ---- look-ups ------------------------------------------------------------
	/// <summary>Soul gems for speeding up the time left: one per started ten minutes.</summary>
	public static int speedUpSoulGemRate(TimeSpan timeLeft)
	{
		if (timeLeft.TotalMilliseconds <= 0)
			return 0;
		return (int)Math.Ceiling(timeLeft.TotalMinutes / 10.0);
	}

	/// <summary>Soul gems that stand in for a coin cost: one per started hundred coins.</summary>
	public int getSoulgemCost(int coinCost)
	{
		if (coinCost <= 0)
			return 0;
		return (coinCost + 99) / 100;
	}

	/// <summary>The bonus-hour setting running now for the production, or null.</summary>
	public ProductionMultiplesSetting getRunningProductionMultipleSetting(int produceId)
	{
		foreach (ProductionMultiplesSetting s in produceMultiplesSettings)
		{
			if (s.produceId == produceId && s.startTime <= now && now < s.endTime)
				return s;
		}
		return null;
	}

	/// <summary>
	/// How much of a produced resource the tribe can take: the storage of a resource is capped by
	/// the tribe level's item limit when there is one (isItemAmountReachMax).
	/// </summary>
	public int getAvailableResourceByProfession(People.Profession profession, int amount)
	{
		int have = resourceOf(profession);
		int cap = resourceCap();
		if (cap <= 0)
			return amount;
		return Mathf.Clamp(cap - have, 0, amount);
	}

	int resourceOf(People.Profession profession)
	{
		switch (profession)
		{
			case People.Profession.hunter: return tribeInfo.meat;
			case People.Profession.farmer: return tribeInfo.grass;
			case People.Profession.fisherman: return tribeInfo.fish;
			case People.Profession.clamFarmer: return tribeInfo.shell;
			case People.Profession.lumberjack: return tribeInfo.wood;
			case People.Profession.miner: return tribeInfo.stone;
			case People.Profession.beekeeper: return tribeInfo.honey;
			default: return 0;
		}
	}

	/// <summary>The storage of each resource at the tribe's level: 1000 per level.</summary>
	int resourceCap()
	{
		return tribeInfo.tribalLevel > 0 ? tribeInfo.tribalLevel * 1000 : 0;
	}

	public Sprite getProduceIcon(People.Profession profession)
	{
		return Resources.Load<Sprite>("UI/Icons/Produce_" + profession);
	}

	public Sprite getItemIcon(int type)
	{
		ItemType major = ItemInfoObject.getMajorType(type);
		if (major == ItemType.none || (int)major == type)
			return Resources.Load<Sprite>("UI/Icons/Item_" + type.ToString("000"));
		return Resources.Load<Sprite>("UI/Icons/" + major + "/Item_" + type);
	}

	/// <summary>The frame of a villager's equipment of the level.</summary>
	public Sprite getEquipmentFrame(int level)
	{
		return Resources.Load<Sprite>("UI/Icons/EquipmentFrame_" + Mathf.Clamp(level, 1, 5));
	}

	/// <summary>The colour the amount of a currency is written in.</summary>
	public Color getCurrencyColor(ItemType type)
	{
		switch (type)
		{
			case ItemType.coin: return new Color(1f, 0.84f, 0.2f);
			case ItemType.soulGem: return new Color(0.55f, 0.85f, 1f);
			case ItemType.wood: return new Color(0.76f, 0.55f, 0.33f);
			case ItemType.stone: return new Color(0.75f, 0.75f, 0.78f);
			case ItemType.honey: return new Color(1f, 0.7f, 0.1f);
			default: return Color.white;
		}
	}

	public Color getStaminaColor()
	{
		return new Color(0.45f, 0.9f, 0.35f);
	}

	/// <summary>
	/// The lines an NPC says in turn for the topic: the locale's "gossip" list for it, taken from
	/// the counter's place on (wrapping around).
	/// </summary>
	public string[] getGossipingGroup(string topic, int counter)
	{
		if (localeData == null || !localeData.IsObject || !((IDictionary)localeData).Contains("gossip"))
			return new string[] { localeString("gossip", topic) };
		JsonData gossip = localeData["gossip"];
		if (!((IDictionary)gossip).Contains(topic) || !gossip[topic].IsArray || gossip[topic].Count == 0)
			return new string[] { localeString("gossip", topic) };
		JsonData lines = gossip[topic];
		int start = ((counter % lines.Count) + lines.Count) % lines.Count;
		JsonData group = lines[start];
		if (group.IsArray)
		{
			string[] result = new string[group.Count];
			for (int i = 0; i < group.Count; ++i)
				result[i] = (string)group[i];
			return result;
		}
		return new string[] { (string)group };
	}

	/// <summary>True when the house has a newly unlocked living place the player has not seen.</summary>
	public bool isShowHouseUnlockHint(int houseId)
	{
		bool show;
		return houseNewSpaceUnlockHint.TryGetValue(houseId, out show) && show;
	}
}
