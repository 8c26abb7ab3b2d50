using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// A tribe as the server keeps it: the member, level and ranks, the stock of every resource and
/// currency, and the lists of its dinos, villagers, houses, zoos, backpack, soul bones and sets,
/// blessings, productions and discoveries. Our own tribe is dbManager.tribeInfo; opponents are
/// read into other copies.
/// </summary>
[Serializable]
public class TribalInfoObject
{
	/// <summary>One evolution-item production of the tribe: which item and since when.</summary>
	[Serializable]
	public class EvoItemProductionInfo
	{
		public int id;
		public int resourceType;
		public long startTime;

		public EvoItemProductionInfo(int id, int resourceType, long startTime)
		{
			this.id = id;
			this.resourceType = resourceType;
			this.startTime = startTime;
		}

		public EvoItemProductionInfo(JsonData json)
			: this(JsonToValue.Int(json, "id", -1), JsonToValue.Int(json, "resourceType", -1), JsonToValue.Long(json, "startTime", -1L))
		{
		}
	}

	/// <summary>Construction points each house level is worth.</summary>
	public const int constructionPointPerHouseLevel = 10;

	public int memberID = -1;
	public int country;
	public int tribalLevel = 1;
	public int tribalExp;
	public int rank;
	public int rankGroup;
	public int arenaPoint;
	public int arenaRank;
	public int bandPoint;
	public int hocPoint;
	public int summonPoint;
	public int friendlyPoint;
	public int clover;
	public int freebieToken;
	public int coin;
	public int soulGem;
	public int wood;
	public int stone;
	public int meat;
	public int fish;
	public int grass;
	public int honey;
	public int shell;
	public int photoID_Totem;
	public int photoID_Background;
	public int dinoLimit;
	public int pvpChestCount;
	public long lastRankDefTime = -1;
	public long lastRaidDefTime = -1;
	public int arenaAttackerDinoId = -1;
	public int arenaDefenderDinoId = -1;
	public int[] pveProgress = new int[0];

	public List<DinoDynamicInfoObject> dinos = new List<DinoDynamicInfoObject>();
	public List<People> people = new List<People>();
	public List<HouseDynamicInfoObject> houses = new List<HouseDynamicInfoObject>();
	public List<DinoZooInfoObject> dinoZoos = new List<DinoZooInfoObject>();
	public List<ItemInfoObject> backpack = new List<ItemInfoObject>();
	public Dictionary<int, ProduceData> produceDataList = new Dictionary<int, ProduceData>();
	public List<SoulBoneInfoObject> soulBoneBackPack = new List<SoulBoneInfoObject>();
	public List<SoulBoneSet> soulBoneSetList = new List<SoulBoneSet>();
	public List<BlessingDynamicInfoObject> blessings = new List<BlessingDynamicInfoObject>();
	public List<Discovery> discovery = new List<Discovery>();
	public List<EvoItemProductionInfo> evoItemProductionInfos = new List<EvoItemProductionInfo>();
	public HouseOfChiefsMemberInfoObject hocMemberInfo = new HouseOfChiefsMemberInfoObject();

	public TribalInfoObject()
	{
	}

	/// <summary>Reads a tribe; missing numbers become 0 (ids -1) and missing lists stay empty.</summary>
	public TribalInfoObject(JsonData json)
	{
		memberID = JsonToValue.Int(json, "memberID", -1);
		country = JsonToValue.Int(json, "country", 0);
		tribalLevel = JsonToValue.Int(json, "tribalLevel", 1);
		tribalExp = JsonToValue.Int(json, "tribalExp", 0);
		rank = JsonToValue.Int(json, "rank", 0);
		rankGroup = JsonToValue.Int(json, "rankGroup", 0);
		arenaPoint = JsonToValue.Int(json, "arenaPoint", 0);
		arenaRank = JsonToValue.Int(json, "arenaRank", 0);
		bandPoint = JsonToValue.Int(json, "bandPoint", 0);
		hocPoint = JsonToValue.Int(json, "hocPoint", 0);
		summonPoint = JsonToValue.Int(json, "summonPoint", 0);
		friendlyPoint = JsonToValue.Int(json, "friendlyPoint", 0);
		clover = JsonToValue.Int(json, "clover", 0);
		freebieToken = JsonToValue.Int(json, "freebieToken", 0);
		coin = JsonToValue.Int(json, "coin", 0);
		soulGem = JsonToValue.Int(json, "soulGem", 0);
		wood = JsonToValue.Int(json, "wood", 0);
		stone = JsonToValue.Int(json, "stone", 0);
		meat = JsonToValue.Int(json, "meat", 0);
		fish = JsonToValue.Int(json, "fish", 0);
		grass = JsonToValue.Int(json, "grass", 0);
		honey = JsonToValue.Int(json, "honey", 0);
		shell = JsonToValue.Int(json, "shell", 0);
		photoID_Totem = JsonToValue.Int(json, "photoID_Totem", 0);
		photoID_Background = JsonToValue.Int(json, "photoID_Background", 0);
		dinoLimit = JsonToValue.Int(json, "dinoLimit", 0);
		pvpChestCount = JsonToValue.Int(json, "pvpChestCount", 0);
		lastRankDefTime = JsonToValue.Long(json, "lastRankDefTime", -1L);
		lastRaidDefTime = JsonToValue.Long(json, "lastRaidDefTime", -1L);
		arenaAttackerDinoId = JsonToValue.Int(json, "arenaAttackerDinoId", -1);
		arenaDefenderDinoId = JsonToValue.Int(json, "arenaDefenderDinoId", -1);
		pveProgress = JsonToValue.IntArray(json, "pveProgress", new int[0]);
		if (json.Contains("hocMemberInfo"))
			hocMemberInfo = new HouseOfChiefsMemberInfoObject(json["hocMemberInfo"]);

		foreach (JsonData d in list(json, "dinos"))
			dinos.Add(new DinoDynamicInfoObject(d));
		foreach (JsonData d in list(json, "houses"))
			houses.Add(new HouseDynamicInfoObject(d));
		foreach (JsonData d in list(json, "dinoZoos"))
			dinoZoos.Add(new DinoZooInfoObject(d));
		foreach (JsonData d in list(json, "discovery"))
			discovery.Add(new Discovery(d));
		foreach (JsonData d in list(json, "backpack"))
			backpack.Add(new ItemInfoObject(d));
		foreach (JsonData d in list(json, "produceDataList"))
		{
			ProduceData p = new ProduceData(d);
			produceDataList[p.produceID] = p;
		}
		foreach (JsonData d in list(json, "soulBoneBackPack"))
			soulBoneBackPack.Add(new SoulBoneInfoObject(d));
		foreach (JsonData d in list(json, "soulBoneSetList"))
		{
			SoulBoneSet s = new SoulBoneSet(d);
			s.setSoulBoneInfos(soulBoneBackPack);
			soulBoneSetList.Add(s);
		}
		foreach (JsonData d in list(json, "blessings"))
			blessings.Add(new BlessingDynamicInfoObject(d));
		foreach (JsonData d in list(json, "evoItemProductionInfos"))
			evoItemProductionInfos.Add(new EvoItemProductionInfo(d));
		// Villagers are read last: each one looks up the dino it rides with in this tribe.
		foreach (JsonData d in list(json, "people"))
		{
			People.Data data = new People.Data(d);
			people.Add(new People(data, this, dinos.Find(x => x.equipPeopleIds.Contains(data.id))));
		}
	}

	/// <summary>
	/// A copy for a battle: numbers are copied, and the dinos, soul bones and sets are copied one by
	/// one so the battle can change them without touching the source. Other lists are shared.
	/// </summary>
	public TribalInfoObject(TribalInfoObject o)
	{
		if (o == null)
			return;
		memberID = o.memberID; country = o.country; tribalLevel = o.tribalLevel; tribalExp = o.tribalExp;
		rank = o.rank; rankGroup = o.rankGroup; arenaPoint = o.arenaPoint; arenaRank = o.arenaRank;
		bandPoint = o.bandPoint; hocPoint = o.hocPoint; summonPoint = o.summonPoint; friendlyPoint = o.friendlyPoint;
		clover = o.clover; freebieToken = o.freebieToken; coin = o.coin; soulGem = o.soulGem;
		wood = o.wood; stone = o.stone; meat = o.meat; fish = o.fish; grass = o.grass; honey = o.honey; shell = o.shell;
		photoID_Totem = o.photoID_Totem; photoID_Background = o.photoID_Background; dinoLimit = o.dinoLimit;
		pvpChestCount = o.pvpChestCount; lastRankDefTime = o.lastRankDefTime; lastRaidDefTime = o.lastRaidDefTime;
		arenaAttackerDinoId = o.arenaAttackerDinoId; arenaDefenderDinoId = o.arenaDefenderDinoId;
		pveProgress = (int[])o.pveProgress.Clone();
		foreach (DinoDynamicInfoObject d in o.dinos)
			dinos.Add(new DinoDynamicInfoObject(d));
		people = new List<People>(o.people);
		houses = new List<HouseDynamicInfoObject>(o.houses);
		dinoZoos = new List<DinoZooInfoObject>(o.dinoZoos);
		backpack = new List<ItemInfoObject>(o.backpack);
		produceDataList = new Dictionary<int, ProduceData>(o.produceDataList);
		foreach (SoulBoneInfoObject b in o.soulBoneBackPack)
			soulBoneBackPack.Add(new SoulBoneInfoObject(b.soulBoneID, b.slotID, (int)b.name, b.star, b.level,
				new List<SoulBoneEffectInfoObject>(b.effects), b.isEquipped, b.isLocked));
		foreach (SoulBoneSet s in o.soulBoneSetList)
		{
			SoulBoneSet c = new SoulBoneSet(s.id, s.name, s.soulBonesID, s.dinoID);
			c.setSoulBoneInfos(soulBoneBackPack);
			soulBoneSetList.Add(c);
		}
		foreach (BlessingDynamicInfoObject b in o.blessings)
			blessings.Add(new BlessingDynamicInfoObject(b));
		discovery = new List<Discovery>(o.discovery);
		evoItemProductionInfos = new List<EvoItemProductionInfo>(o.evoItemProductionInfos);
		hocMemberInfo = o.hocMemberInfo;
	}

	static IEnumerable<JsonData> list(JsonData json, string key)
	{
		if (json == null || !json.IsObject || !((IDictionary)json).Contains(key) || json[key] == null || !json[key].IsArray)
			yield break;
		for (int i = 0; i < json[key].Count; i++)
			yield return json[key][i];
	}

	public void addFriendlyPoint(int amount)
	{
		friendlyPoint = Mathf.Max(0, friendlyPoint + amount);
	}

	/// <summary>Whether a villager is resting in a place of the healing shrine (a production of the shrine's places holds it).</summary>
	public bool isHealingSomeone(int peopleID)
	{
		foreach (KeyValuePair<int, ProduceData> p in produceDataList)
		{
			if (isInHealingShrine(p.Key) && p.Value.peopleID == peopleID)
				return true;
		}
		return false;
	}

	/// <summary>Whether the production is a place of the healing shrine (its id is the shrine's house type * 10 + n).</summary>
	public static bool isInHealingShrine(int produceID)
	{
		return produceID / 10 == (int)HouseType.HealingShrine;
	}

	/// <summary>Whether the backpack holds enough pieces of some dino to make the dino at the market.</summary>
	public bool isCraftDinosAvaliable(DatabaseManager dbManager)
	{
		foreach (ItemInfoObject item in backpack)
		{
			if (ItemInfoObject.getMajorType(item.type) == DatabaseManager.ItemType.dinoEggShred && item.amount >= dbManager.dinoPiecesToDinoRate)
				return true;
		}
		return false;
	}

	/// <summary>The tribe's construction points: every level of every house counts.</summary>
	public int getConstructionPoint()
	{
		int sum = 0;
		foreach (HouseDynamicInfoObject h in houses)
		{
			if (h.type != (int)HouseType.empty)
				sum += h.level * constructionPointPerHouseLevel;
		}
		return sum;
	}

	/// <summary>How many defence towers the tribe has built.</summary>
	public int getTowerCount()
	{
		int count = 0;
		foreach (HouseDynamicInfoObject h in houses)
		{
			if (h.type == (int)HouseType.voodooTower || h.type == (int)HouseType.arrowTower || h.type == (int)HouseType.eggTower)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Parameter index of the first running blessing of a kind the tribe has, or defaultValue when
	/// it has none (or the blessing has no such parameter).
	/// </summary>
	public static float getBlessingParameter(TribalInfoObject tribe, DatabaseManager dbManager, DatabaseManager.BlessingEffect effect, int index, float defaultValue)
	{
		if (tribe == null || dbManager == null)
			return defaultValue;
		foreach (BlessingDynamicInfoObject b in tribe.blessings)
		{
			BlessingStaticInfoObject setting;
			if (!dbManager.blessingSettings.TryGetValue(b.id, out setting) || setting.type != effect)
				continue;
			if (b.endTime >= 0 && b.endTime < DatabaseManager.now)
				continue;
			if (setting.parameter == null || index < 0 || index >= setting.parameter.Length)
				return defaultValue;
			return setting.parameter[index];
		}
		return defaultValue;
	}
}
