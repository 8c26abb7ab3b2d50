using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// One dino the tribe owns: its species (staticDataID), level, cap and experience, soul level,
/// the skin it wears, where it lives (zoo, house of chiefs, discovery), what it carries (runes,
/// battle items, equipped souls and villagers) and its stamina and cooldown clocks.
/// </summary>
[System.Serializable]
public class DinoDynamicInfoObject
{
	public int id;
	public int staticDataID;
	public string nickname;
	public int gender;
	public Element element;
	public int level;
	public int exp;
	public int curLevelCap;
	public int soulLevel;
	public int soulExp;
	public int curSkin;
	public int dinoZooID;
	public int discoverId;
	public bool isInHOC;
	public bool isLocked;
	public List<int> runeID;
	public List<int> battleItems;
	public List<int> equipDinoIds;
	public List<int> equipPeopleIds;
	/// <summary>Stamina at staminaStartTime; Dino.getStamina adds what has come back since.</summary>
	public float staminaBase;
	public long staminaStartTime;
	public long startEquipCDTime;
	public long startHealingTime;
	/// <summary>Experience a leveling preview would lose at the level cap; not stored on the server.</summary>
	[System.NonSerialized] public int wasteExp;
	/// <summary>Soul experience a leveling preview would lose at the soul level limit.</summary>
	[System.NonSerialized] public int wasteSoulExp;

	public DinoDynamicInfoObject()
	{
		id = -1;
		staticDataID = -1;
		nickname = "default";
		element = Element.none;
		level = 1;
		curSkin = -1;
		dinoZooID = -1;
		discoverId = -1;
		runeID = new List<int>();
		battleItems = new List<int>();
		equipDinoIds = new List<int>{ -1, -1, -1 };
		equipPeopleIds = new List<int>{ -1, -1 };
		startEquipCDTime = -1;
		startHealingTime = -1;
		staminaStartTime = -1;
	}

	/// <summary>
	/// Missing numbers become -1 (level 1, soul level 0), a missing nickname "default", and a
	/// missing skin the species' number. Soul slots are padded to three and villager slots to two.
	/// </summary>
	public DinoDynamicInfoObject(JsonData json) : this()
	{
		id = JsonToValue.Int(json, "id", -1);
		staticDataID = JsonToValue.Int(json, "staticDataID", -1);
		nickname = JsonToValue.String(json, "nickname", "default");
		gender = JsonToValue.Int(json, "gender", 0);
		element = (Element)JsonToValue.Int(json, "element", 0);
		level = JsonToValue.Int(json, "level", 1);
		exp = JsonToValue.Int(json, "exp", 0);
		curLevelCap = JsonToValue.Int(json, "curLevelCap", level);
		soulLevel = JsonToValue.Int(json, "soulLevel", 0);
		soulExp = JsonToValue.Int(json, "soulExp", 0);
		curSkin = JsonToValue.Int(json, "curSkin", staticDataID);
		dinoZooID = JsonToValue.Int(json, "dinoZooID", -1);
		discoverId = JsonToValue.Int(json, "discoverId", -1);
		isInHOC = JsonToValue.Bool(json, "isInHOC", false);
		isLocked = JsonToValue.Bool(json, "isLocked", false);
		runeID = new List<int>(JsonToValue.IntArray(json, "runeID", new int[0]));
		battleItems = new List<int>(JsonToValue.IntArray(json, "battleItems", new int[0]));
		equipDinoIds = new List<int>(JsonToValue.IntArray(json, "equipDinoIds", new int[0]));
		while (equipDinoIds.Count < 3)
			equipDinoIds.Add(-1);
		equipPeopleIds = new List<int>(JsonToValue.IntArray(json, "equipPeopleIds", new int[0]));
		while (equipPeopleIds.Count < 2)
			equipPeopleIds.Add(-1);
		staminaBase = JsonToValue.Float(json, "staminaBase", 0f);
		staminaStartTime = JsonToValue.Long(json, "staminaStartTime", -1L);
		startEquipCDTime = JsonToValue.Long(json, "startEquipCDTime", -1L);
		startHealingTime = JsonToValue.Long(json, "startHealingTime", -1L);
	}

	/// <summary>A copy with its own lists, so editing one does not change the other.</summary>
	public DinoDynamicInfoObject(DinoDynamicInfoObject o)
	{
		id = o.id;
		staticDataID = o.staticDataID;
		nickname = o.nickname;
		gender = o.gender;
		element = o.element;
		level = o.level;
		exp = o.exp;
		curLevelCap = o.curLevelCap;
		soulLevel = o.soulLevel;
		soulExp = o.soulExp;
		curSkin = o.curSkin;
		dinoZooID = o.dinoZooID;
		discoverId = o.discoverId;
		isInHOC = o.isInHOC;
		isLocked = o.isLocked;
		runeID = new List<int>(o.runeID);
		battleItems = new List<int>(o.battleItems);
		equipDinoIds = new List<int>(o.equipDinoIds);
		equipPeopleIds = new List<int>(o.equipPeopleIds);
		staminaBase = o.staminaBase;
		staminaStartTime = o.staminaStartTime;
		startEquipCDTime = o.startEquipCDTime;
		startHealingTime = o.startHealingTime;
	}

	/// <summary>
	/// Growth points: star level, level, soul level, rune levels and the soul levels of the equipped
	/// souls, each times its weight from the database.
	/// </summary>
	public int getGrowthPoint(TribalInfoObject tribe)
	{
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		int point = 0;
		DinoStaticInfoObject staticData;
		if (dbManager.dinoSettings != null && dbManager.dinoSettings.TryGetValue(staticDataID, out staticData))
			point += staticData.starLevel * dbManager.dinoGrowthValueStarLevelWeight;
		point += level * dbManager.dinoGrowthValueDinoLevelWeight;
		point += soulLevel * dbManager.dinoGrowthValueSoulLevelWeight;
		for (int i = 0; i < runeID.Count; i++)
		{
			if (runeID[i] > 0 && dbManager.itemSettings.ContainsKey(runeID[i]))
				point += dbManager.itemSettings[runeID[i]].level * dbManager.dinoGrowthValueRuneLevelWeight;
		}
		if (tribe != null)
		{
			for (int i = 0; i < equipDinoIds.Count; i++)
			{
				if (equipDinoIds[i] <= 0)
					continue;
				DinoDynamicInfoObject soul = tribe.dinos.Find(x => x.id == equipDinoIds[i]);
				if (soul != null)
					point += soul.soulLevel * dbManager.dinoGrowthValueEquipSoulLevelWeight;
			}
		}
		return point;
	}

	/// <summary>
	/// The highest soul level the dino can reach: its species' star level, and never more than
	/// Dino.maxSoulLevel. An unknown species gives 0.
	/// </summary>
	public int getSoulLevelLimit()
	{
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		DinoStaticInfoObject staticData;
		if (dbManager == null || !dbManager.dinoSettings.TryGetValue(staticDataID, out staticData))
			return 0;
		return Mathf.Min(staticData.starLevel, Dino.maxSoulLevel);
	}

	/// <summary>Whether the dino stands at its level cap and can gain no more levels.</summary>
	public bool isLevelLocked()
	{
		return level >= curLevelCap;
	}

	/// <summary>Whether any rune slot or battle-item slot holds something.</summary>
	public bool isEquippingRuneBattleItem()
	{
		foreach (int r in runeID)
		{
			if (r > 0)
				return true;
		}
		foreach (int b in battleItems)
		{
			if (b > 0)
				return true;
		}
		return false;
	}

	/// <summary>Empties the soul slots, so the souls this dino wore are free again.</summary>
	public void releaseSoul()
	{
		for (int i = 0; i < equipDinoIds.Count; i++)
			equipDinoIds[i] = -1;
	}

	/// <summary>Empties the villager slots, so the villagers riding with this dino are free again.</summary>
	public void releaseVillager()
	{
		for (int i = 0; i < equipPeopleIds.Count; i++)
			equipPeopleIds[i] = -1;
	}
}
