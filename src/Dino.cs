using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dino standing in the village or the arena. It holds the dino's data and gives its figures;
/// the static helpers work out the figures of any dino's data (HP, attack, stamina, star levels
/// and experience) with every bonus the tribe and its band give.
/// </summary>
public class Dino : MonoBehaviour
{
	/// <summary>Each soul level adds this share of the level-scaled base HP and attack.</summary>
	public const float soulLevelBonusRate = 0.05f;
	/// <summary>The highest soul level there is.</summary>
	public const int maxSoulLevel = 6;
	/// <summary>Rune item types that add to attack and to HP.</summary>
	public const int atkRuneType = 100;
	public const int hpRuneType = 110;

	public DinoDynamicInfoObject dynamicData { get; private set; }

	DatabaseManager dbManager;

	DinoStaticInfoObject staticData
	{
		get
		{
			if (dbManager == null)
				dbManager = DatabaseManager.getRuntime();
			DinoStaticInfoObject s = null;
			if (dynamicData != null && dbManager != null)
				dbManager.dinoSettings.TryGetValue(dynamicData.staticDataID, out s);
			return s;
		}
	}

	public void updateDynamicData(DinoDynamicInfoObject data)
	{
		dynamicData = data;
	}

	public int id { get { return dynamicData != null ? dynamicData.id : -1; } }
	public int staticDataID { get { return dynamicData != null ? dynamicData.staticDataID : -1; } }
	public int curSkin { get { return dynamicData != null ? dynamicData.curSkin : -1; } }
	public int curLevelCap
	{
		get { return dynamicData != null ? dynamicData.curLevelCap : 0; }
		set { if (dynamicData != null) dynamicData.curLevelCap = value; }
	}
	public int soulLevel { get { return dynamicData != null ? dynamicData.soulLevel : 0; } }
	public int discoverId { get { return dynamicData != null ? dynamicData.discoverId : -1; } }
	public int starLevel { get { DinoStaticInfoObject s = staticData; return s != null ? s.starLevel : 0; } }
	public int evoID { get { DinoStaticInfoObject s = staticData; return s != null ? s.evoID : -1; } }
	public int maxLevel { get { DinoStaticInfoObject s = staticData; return s != null ? s.maxLevel : 0; } }
	public int dinoZooType { get { DinoStaticInfoObject s = staticData; return s != null ? s.dinoZooType : -1; } }

	/// <summary>HP with every bonus of our tribe and band.</summary>
	public int maxHP
	{
		get
		{
			DinoStaticInfoObject s = staticData;
			if (s == null) return 0;
			return getMaxHP(dynamicData, s, dbManager, dbManager.tribeInfo, dbManager.guildSummary);
		}
	}

	/// <summary>Attack per second: attack over attack speed, 0 for a speed of 0.</summary>
	public float dps
	{
		get
		{
			DinoStaticInfoObject s = staticData;
			if (s == null || s.atkSpeed == 0) return 0f;
			return getAtk(dynamicData, s, dbManager, dbManager.tribeInfo, dbManager.guildSummary) / s.atkSpeed;
		}
	}

	// ---- figures -------------------------------------------------------------

	/// <summary>HP at the dino's level: baseHP at level 1 rising in a line to maxHP at maxLevel.</summary>
	static float levelHP(DinoDynamicInfoObject d, DinoStaticInfoObject s)
	{
		if (s.maxLevel <= 1) return s.maxHP;
		return s.baseHP + (s.maxHP - s.baseHP) * ((d.level - 1) / ((float)s.maxLevel - 1));
	}

	static float levelATK(DinoDynamicInfoObject d, DinoStaticInfoObject s)
	{
		if (s.maxLevel <= 1) return s.maxATK;
		return s.baseATK + (s.maxATK - s.baseATK) * ((d.level - 1) / ((float)s.maxLevel - 1));
	}

	static float runeValue(DinoDynamicInfoObject d, DatabaseManager dbm, int runeType)
	{
		float sum = 0f;
		foreach (int r in d.runeID)
		{
			ItemStaticInfoObject item;
			if (r >= 0 && dbm.itemSettings.TryGetValue(r, out item) && item.type == runeType)
				sum += item.parameter;
		}
		return sum;
	}

	static SoulBoneSet soulBoneSetOf(DinoDynamicInfoObject d, TribalInfoObject tribe)
	{
		return tribe == null ? null : tribe.soulBoneSetList.Find(x => x.dinoID == d.id);
	}

	static float bandEffect(GuildSkillList skill, DatabaseManager dbm, GuildSummaryInfoObject guild)
	{
		GuildStaticSkillInfoObject info = GuildStaticSkillInfoObject.getGuildStaticSkillInfo(skill, dbm, guild);
		return info != null ? info.effect : 0f;
	}

	/// <summary>
	/// HP before the percentage bonuses: the level-scaled base, 5% of it per soul level, HP runes,
	/// the skin and the flat soul-bone HP.
	/// </summary>
	public static int getMaxHPWithoutBonus(DinoDynamicInfoObject d, DinoStaticInfoObject s, DatabaseManager dbm, TribalInfoObject tribe, GuildSummaryInfoObject guild)
	{
		return Mathf.FloorToInt(flatHP(d, s, dbm, tribe));
	}

	static float flatHP(DinoDynamicInfoObject d, DinoStaticInfoObject s, DatabaseManager dbm, TribalInfoObject tribe)
	{
		float hp = levelHP(d, s);
		hp += hp * soulLevelBonusRate * d.soulLevel;
		hp += runeValue(d, dbm, hpRuneType);
		hp += DinoSkinStaticInfoObject.getSkillsEffect(d, dbm, 0, DinoSkinSkillType.HP);
		hp += SoulBoneSet.getValueForSoulBoneType(SoulBoneType.stableHP, soulBoneSetOf(d, tribe), tribe, dbm);
		return hp;
	}

	/// <summary>HP with the band's and the soul bones' percentage bonuses on top, floored.</summary>
	public static int getMaxHP(DinoDynamicInfoObject d, DinoStaticInfoObject s, DatabaseManager dbm, TribalInfoObject tribe, GuildSummaryInfoObject guild)
	{
		float hp = flatHP(d, s, dbm, tribe);
		float rate = bandEffect(GuildSkillList.DinoHp, dbm, guild)
			+ SoulBoneSet.getValueForSoulBoneType(SoulBoneType.percentHP, soulBoneSetOf(d, tribe), tribe, dbm);
		return Mathf.FloorToInt(hp + hp * rate);
	}

	/// <summary>
	/// Attack before the percentage bonuses: the level-scaled base, 5% of it per soul level,
	/// attack runes, the skin and the flat soul-bone attack.
	/// </summary>
	public static int getAtkWithoutBonus(DinoDynamicInfoObject d, DinoStaticInfoObject s, DatabaseManager dbm, TribalInfoObject tribe, GuildSummaryInfoObject guild)
	{
		return Mathf.FloorToInt(flatAtk(d, s, dbm, tribe));
	}

	static float flatAtk(DinoDynamicInfoObject d, DinoStaticInfoObject s, DatabaseManager dbm, TribalInfoObject tribe)
	{
		float atk = levelATK(d, s);
		atk += atk * soulLevelBonusRate * d.soulLevel;
		atk += runeValue(d, dbm, atkRuneType);
		atk += DinoSkinStaticInfoObject.getSkillsEffect(d, dbm, 0, DinoSkinSkillType.ATK);
		atk += SoulBoneSet.getValueForSoulBoneType(SoulBoneType.stableATk, soulBoneSetOf(d, tribe), tribe, dbm);
		return atk;
	}

	/// <summary>Attack with the blessing's, the band's and the soul bones' percentage bonuses on top, floored.</summary>
	public static int getAtk(DinoDynamicInfoObject d, DinoStaticInfoObject s, DatabaseManager dbm, TribalInfoObject tribe, GuildSummaryInfoObject guild)
	{
		float atk = flatAtk(d, s, dbm, tribe);
		float rate = TribalInfoObject.getBlessingParameter(tribe, dbm, DatabaseManager.BlessingEffect.dinoAtk, 0, 0f)
			+ bandEffect(GuildSkillList.DinoAtk, dbm, guild)
			+ SoulBoneSet.getValueForSoulBoneType(SoulBoneType.percentATK, soulBoneSetOf(d, tribe), tribe, dbm);
		return Mathf.FloorToInt(atk + atk * rate);
	}

	/// <summary>
	/// The species a form evolves into, one after another, from the given one to the last form
	/// (evoID -1). A chain that loops back on itself stops where it would repeat.
	/// </summary>
	static List<int> evolutionChain(int staticID, DatabaseManager dbm)
	{
		List<int> chain = new List<int>();
		DinoStaticInfoObject s;
		int current = staticID;
		while (!chain.Contains(current) && dbm.dinoSettings.TryGetValue(current, out s))
		{
			chain.Add(current);
			current = s.evoID;
		}
		return chain;
	}

	/// <summary>The star level of the last form the species can evolve into (its own when it cannot evolve).</summary>
	public static int getMaxStarLevel(int staticID, DatabaseManager dbm)
	{
		List<int> chain = evolutionChain(staticID, dbm);
		if (chain.Count == 0)
			return 0;
		return dbm.dinoSettings[chain[chain.Count - 1]].starLevel;
	}

	/// <summary>Whether one species evolves, directly or in steps, into the other.</summary>
	public static bool isSameEvoGroup(int staticID1, int staticID2, DatabaseManager dbm)
	{
		return staticID1 == staticID2 || evolutionChain(staticID1, dbm).Contains(staticID2) || evolutionChain(staticID2, dbm).Contains(staticID1);
	}

	/// <summary>Stamina now: the stored base plus a point per recovery period since it was stored, up to the maximum.</summary>
	public static float getStamina(DinoDynamicInfoObject d, DatabaseManager dbm)
	{
		float stamina = d.staminaBase;
		if (d.staminaStartTime >= 0 && dbm.dinoStaminaRecoverTime > 0)
			stamina += (DatabaseManager.now - d.staminaStartTime) / (float)dbm.dinoStaminaRecoverTime;
		return Mathf.Clamp(stamina, 0f, dbm.dinoMaxStamina);
	}

	/// <summary>Stamina one battle takes from the dino.</summary>
	public static int getRequiredStamina(DinoDynamicInfoObject d, DatabaseManager dbm)
	{
		return dbm.dinoBattleStamina;
	}

	/// <summary>Whether the dino can still gain soul experience: its soul level is below its limit (its star level, at most the top soul level).</summary>
	public static bool isSoulExpCouldObtain(DinoDynamicInfoObject d)
	{
		return d != null && d.soulLevel < d.getSoulLevelLimit();
	}

	static int expToNext(int[] table, int level)
	{
		return (table != null && level >= 0 && level < table.Length) ? table[level] : -1;
	}

	/// <summary>
	/// A copy of the dino after gaining experience and soul experience. Levels stop at the level
	/// cap and soul levels at the star level; what is left over there is lost and kept in
	/// wasteExp and wasteSoulExp.
	/// </summary>
	public static DinoDynamicInfoObject gainExp(DinoDynamicInfoObject d, DinoStaticInfoObject s, DatabaseManager dbm, int exp, int soulExp)
	{
		DinoDynamicInfoObject r = new DinoDynamicInfoObject(d);
		r.wasteExp = 0;
		r.wasteSoulExp = 0;

		r.exp += Mathf.Max(0, exp);
		int cap = Mathf.Min(r.curLevelCap, s.maxLevel);
		while (true)
		{
			int need = expToNext(dbm.dinoExpLimit, r.level);
			if (r.level >= cap || need <= 0)
			{
				if (r.level >= cap)
				{
					r.wasteExp = r.exp;
					r.exp = 0;
				}
				break;
			}
			if (r.exp < need)
				break;
			r.exp -= need;
			r.level++;
		}

		r.soulExp += Mathf.Max(0, soulExp);
		int soulCap = Mathf.Min(s.starLevel, maxSoulLevel);
		while (true)
		{
			int need = expToNext(dbm.dinoSoulExpLimit, r.soulLevel);
			if (r.soulLevel >= soulCap || need <= 0)
			{
				if (r.soulLevel >= soulCap)
				{
					r.wasteSoulExp = r.soulExp;
					r.soulExp = 0;
				}
				break;
			}
			if (r.soulExp < need)
				break;
			r.soulExp -= need;
			r.soulLevel++;
		}
		return r;
	}
}
