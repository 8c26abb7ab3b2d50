using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The dino part of the game's data: species, skins, soul bones, evolution requirements, soul
/// sets and the figures the dino screens weigh growth, stamina, space and slots by.
/// </summary>
public partial class DatabaseManager
{
	/// <summary>The blessings a totem can give; the number is the blessing's id.</summary>
	public enum BlessingID
	{
		none = -1
	}

	/// <summary>One evolution item the tribe can produce: how long a batch takes and how many it gives.</summary>
	public class EvoItemSetting
	{
		public int id;
		public long produceTime;
		public int amountPerProduction;

		public EvoItemSetting(JsonData json)
		{
			id = JsonToValue.Int(json, "id", -1);
			produceTime = JsonToValue.Long(json, "produceTime", 0L);
			amountPerProduction = JsonToValue.Int(json, "amountPerProduction", 1);
		}
	}

	public Dictionary<int, DinoStaticInfoObject> dinoSettings = new Dictionary<int, DinoStaticInfoObject>();
	public Dictionary<int, DinoSkinStaticInfoObject> dinoSkinsStatic = new Dictionary<int, DinoSkinStaticInfoObject>();
	/// <summary>The skins the member owns, by skin id.</summary>
	public List<int> possessDinoSkinsList = new List<int>();
	public List<SoulBoneBonusStaticInfo> soulBoneBonusStaticInfo = new List<SoulBoneBonusStaticInfo>();
	/// <summary>Relics needed to evolve into a form, by that form's star level.</summary>
	public Dictionary<int, DinoEvoluteRequirement> dinoEvoluteRequirements = new Dictionary<int, DinoEvoluteRequirement>();
	public Dictionary<int, DinoSetInfoObject> dinoSetTable = new Dictionary<int, DinoSetInfoObject>();
	/// <summary>Whether each species has been seen (owned or evolved into), by static id.</summary>
	public Dictionary<int, bool> dinoBookList = new Dictionary<int, bool>();
	public Dictionary<int, ItemStaticInfoObject> itemSettings = new Dictionary<int, ItemStaticInfoObject>();
	public Dictionary<int, EvoItemSetting> evoItemSettings = new Dictionary<int, EvoItemSetting>();
	/// <summary>Battle-item recipes, by formula id.</summary>
	public Dictionary<int, FormulaInfoObject> formulaSettings = new Dictionary<int, FormulaInfoObject>();
	public Dictionary<int, AbilityInfoObject> abilitySettings = new Dictionary<int, AbilityInfoObject>();
	/// <summary>The soldier kinds, by the profession number they belong to.</summary>
	public Dictionary<int, SoldierStaticInfoObject> soldierSettings = new Dictionary<int, SoldierStaticInfoObject>();

	/// <summary>Soul gems for more dino space, how much one purchase adds, and the most there can be.</summary>
	public int dinoSpaceCost = 50;
	public int dinoSpaceGrowthAmount = 5;
	public int dinoSpaceUpperLimit = 200;

	public int dinoGrowthValueStarLevelWeight = 100;
	public int dinoGrowthValueDinoLevelWeight = 10;
	public int dinoGrowthValueSoulLevelWeight = 50;
	public int dinoGrowthValueRuneLevelWeight = 20;
	public int dinoGrowthValueEquipSoulLevelWeight = 30;

	/// <summary>Extra damage of a critical hit, as a fraction (0.5 = +50%).</summary>
	public double dvdDinoCriticalHitDamageRate = 0.5;
	/// <summary>Milliseconds a dino waits after changing its souls before it can change them again.</summary>
	public long equipDinoCD = 3600000L;
	/// <summary>Milliseconds one point of dino stamina takes to come back.</summary>
	public long dinoStaminaRecoverTime = 360000L;
	/// <summary>Experience a dino needs to leave each level, by level (index 0 unused).</summary>
	public int[] dinoExpLimit = new int[0];
	/// <summary>Soul experience a dino needs to leave each soul level, by soul level.</summary>
	public int[] dinoSoulExpLimit = new int[0];
	/// <summary>Stamina one battle takes from a dino.</summary>
	public int dinoBattleStamina = 10;
	/// <summary>Soul gems for the next soul slot: by the kind of holder, then by the slots already bought.</summary>
	public int[][] equipDinoSlotCost = new int[][] { new int[] { 50, 100, 200 }, new int[] { 50, 100, 200 } };
	/// <summary>Soul gems to unlock the backpack slots of a dino, by the number already unlocked.</summary>
	public int[] dinoBackpackSlotCost = new int[] { 50, 100, 150, 200 };

	/// <summary>
	/// The set whose members are exactly the given static ids, in any order, or null. Fewer than
	/// two ids never make a set.
	/// </summary>
	public static DinoSetInfoObject getDinoSetInfoObject(List<int> staticIDs)
	{
		DatabaseManager dbm = getRuntime();
		if (dbm == null || staticIDs == null || staticIDs.Count < 2)
			return null;
		List<int> wanted = new List<int>(staticIDs);
		wanted.Sort();
		foreach (KeyValuePair<int, DinoSetInfoObject> pair in dbm.dinoSetTable)
		{
			List<int> members = new List<int>(pair.Value.dinoIds);
			if (members.Count != wanted.Count)
				continue;
			members.Sort();
			bool same = true;
			for (int i = 0; i < members.Count && same; i++)
				same = members[i] == wanted[i];
			if (same)
				return pair.Value;
		}
		return null;
	}

	/// <summary>Reads the dino tables of the static data.</summary>
	public void setDinoStaticData(JsonData data)
	{
		if (hasDinoKey(data, "dinos"))
		{
			dinoSettings.Clear();
			for (int i = 0; i < data["dinos"].Count; i++)
			{
				DinoStaticInfoObject d = new DinoStaticInfoObject(data["dinos"][i]);
				dinoSettings[d.id] = d;
				if (!dinoBookList.ContainsKey(d.id))
					dinoBookList[d.id] = false;
			}
		}
		if (hasDinoKey(data, "dinoSkins"))
		{
			dinoSkinsStatic.Clear();
			for (int i = 0; i < data["dinoSkins"].Count; i++)
			{
				DinoSkinStaticInfoObject s = new DinoSkinStaticInfoObject(data["dinoSkins"][i]);
				dinoSkinsStatic[s.id] = s;
			}
		}
		if (hasDinoKey(data, "soulBoneBonus"))
		{
			soulBoneBonusStaticInfo.Clear();
			for (int i = 0; i < data["soulBoneBonus"].Count; i++)
				soulBoneBonusStaticInfo.Add(new SoulBoneBonusStaticInfo(data["soulBoneBonus"][i]));
		}
		if (hasDinoKey(data, "dinoEvoluteRequirements"))
		{
			dinoEvoluteRequirements.Clear();
			for (int i = 0; i < data["dinoEvoluteRequirements"].Count; i++)
			{
				DinoEvoluteRequirement r = new DinoEvoluteRequirement(data["dinoEvoluteRequirements"][i]);
				dinoEvoluteRequirements[r.starLevel] = r;
			}
		}
		if (hasDinoKey(data, "dinoSets"))
		{
			dinoSetTable.Clear();
			for (int i = 0; i < data["dinoSets"].Count; i++)
			{
				DinoSetInfoObject s = new DinoSetInfoObject(data["dinoSets"][i]);
				dinoSetTable[s.id] = s;
			}
		}
		if (hasDinoKey(data, "items"))
		{
			itemSettings.Clear();
			for (int i = 0; i < data["items"].Count; i++)
			{
				ItemStaticInfoObject item = new ItemStaticInfoObject(data["items"][i]);
				itemSettings[item.id] = item;
			}
		}
		if (hasDinoKey(data, "evoItems"))
		{
			evoItemSettings.Clear();
			for (int i = 0; i < data["evoItems"].Count; i++)
			{
				EvoItemSetting e = new EvoItemSetting(data["evoItems"][i]);
				evoItemSettings[e.id] = e;
			}
		}
		if (hasDinoKey(data, "formulas"))
		{
			formulaSettings.Clear();
			for (int i = 0; i < data["formulas"].Count; i++)
			{
				FormulaInfoObject f = new FormulaInfoObject(data["formulas"][i]);
				formulaSettings[f.formulaId] = f;
			}
		}
		if (hasDinoKey(data, "abilities"))
		{
			abilitySettings.Clear();
			for (int i = 0; i < data["abilities"].Count; i++)
			{
				AbilityInfoObject a = new AbilityInfoObject(data["abilities"][i]);
				abilitySettings[a.id] = a;
			}
		}
		if (hasDinoKey(data, "soldiers"))
		{
			soldierSettings.Clear();
			for (int i = 0; i < data["soldiers"].Count; i++)
			{
				SoldierStaticInfoObject so = new SoldierStaticInfoObject(data["soldiers"][i]);
				soldierSettings[so.id] = so;
			}
		}
		JsonData p = hasDinoKey(data, "dinoParameters") ? data["dinoParameters"] : null;
		if (p != null)
		{
			dinoSpaceCost = JsonToValue.Int(p, "dinoSpaceCost", dinoSpaceCost);
			dinoSpaceGrowthAmount = JsonToValue.Int(p, "dinoSpaceGrowthAmount", dinoSpaceGrowthAmount);
			dinoSpaceUpperLimit = JsonToValue.Int(p, "dinoSpaceUpperLimit", dinoSpaceUpperLimit);
			dinoGrowthValueStarLevelWeight = JsonToValue.Int(p, "starLevelWeight", dinoGrowthValueStarLevelWeight);
			dinoGrowthValueDinoLevelWeight = JsonToValue.Int(p, "dinoLevelWeight", dinoGrowthValueDinoLevelWeight);
			dinoGrowthValueSoulLevelWeight = JsonToValue.Int(p, "soulLevelWeight", dinoGrowthValueSoulLevelWeight);
			dinoGrowthValueRuneLevelWeight = JsonToValue.Int(p, "runeLevelWeight", dinoGrowthValueRuneLevelWeight);
			dinoGrowthValueEquipSoulLevelWeight = JsonToValue.Int(p, "equipSoulLevelWeight", dinoGrowthValueEquipSoulLevelWeight);
			dvdDinoCriticalHitDamageRate = JsonToValue.Float(p, "criticalHitDamageRate", (float)dvdDinoCriticalHitDamageRate);
			equipDinoCD = JsonToValue.Long(p, "equipDinoCD", equipDinoCD);
			dinoStaminaRecoverTime = JsonToValue.Long(p, "staminaRecoverTime", dinoStaminaRecoverTime);
			dinoBackpackSlotCost = JsonToValue.IntArray(p, "dinoBackpackSlotCost", dinoBackpackSlotCost);
			dinoExpLimit = JsonToValue.IntArray(p, "dinoExpLimit", dinoExpLimit);
			dinoSoulExpLimit = JsonToValue.IntArray(p, "dinoSoulExpLimit", dinoSoulExpLimit);
			dinoBattleStamina = JsonToValue.Int(p, "dinoBattleStamina", dinoBattleStamina);
			if (hasDinoKey(p, "equipDinoSlotCost"))
			{
				JsonData costs = p["equipDinoSlotCost"];
				equipDinoSlotCost = new int[costs.Count][];
				for (int i = 0; i < costs.Count; i++)
				{
					equipDinoSlotCost[i] = new int[costs[i].Count];
					for (int j = 0; j < costs[i].Count; j++)
						equipDinoSlotCost[i][j] = (int)costs[i][j];
				}
			}
		}
	}

	static bool hasDinoKey(JsonData data, string key)
	{
		return data != null && data.IsObject && ((IDictionary)data).Contains(key) && data[key] != null;
	}

	/// <summary>The localized description of an ability at level 1.</summary>
	public string getAbilityDesc(int abilityID)
	{
		return localeStringWithValue(1, "abilities", abilityID.ToString(), "desc");
	}

	/// <summary>
	/// The localized name and description of an item, on two lines; the description is filled as the
	/// backpack's rune list fills it: with the item settings' parameter below settings type 140, with
	/// the level from 140 on.
	/// </summary>
	public string getItemDesc(int type)
	{
		string key = ((ItemType)type).ToString();
		string desc = localeString("items", key, "desc");
		ItemStaticInfoObject info;
		if (itemSettings.TryGetValue(type, out info))
			desc = info.type < 140 ? string.Format(desc, info.parameter) : localeStringWithValue(info.level, "items", key, "desc");
		return localeString("items", key, "name") + "\n" + desc;
	}
}
