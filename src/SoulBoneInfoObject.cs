using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// One soul bone the tribe owns: its id, the slot (1 to 6) it fits, its kind, star and level, its
/// effects, and whether it is worn in a set or locked against selling.
/// </summary>
[System.Serializable]
public class SoulBoneInfoObject
{
	/// <summary>Gems an enhancement to level 1 costs; each further level adds the same again.</summary>
	public const int levelUpCostStep = 5;
	/// <summary>Coins a one-star bone at level 0 sells for.</summary>
	public const int basicSalePrice = 100;
	public const int maxLevel = 15;

	public int soulBoneID;
	public int slotID;
	public SoulBoneName name;
	public int star;
	public int level;
	public List<SoulBoneEffectInfoObject> effects;
	public bool isEquipped;
	public bool isLocked;

	public SoulBoneInfoObject()
		: this(-1, -1, -1, -1, 0, new List<SoulBoneEffectInfoObject>(), false, false)
	{
	}

	public SoulBoneInfoObject(int soulBoneID, int slotID, int name, int star, int level, List<SoulBoneEffectInfoObject> effects, bool isEquipped, bool isLocked)
	{
		this.soulBoneID = soulBoneID;
		this.slotID = slotID;
		this.name = (SoulBoneName)name;
		this.star = star;
		this.level = level;
		this.effects = effects ?? new List<SoulBoneEffectInfoObject>();
		this.isEquipped = isEquipped;
		this.isLocked = isLocked;
	}

	/// <summary>Missing numbers become -1 (the level 0) and missing flags false.</summary>
	public SoulBoneInfoObject(JsonData json)
		: this(JsonToValue.Int(json, "soulBoneID", -1), JsonToValue.Int(json, "slotID", -1), JsonToValue.Int(json, "name", -1),
		       JsonToValue.Int(json, "star", -1), JsonToValue.Int(json, "level", 0), null,
		       JsonToValue.Bool(json, "isEquipped", false), JsonToValue.Bool(json, "isLocked", false))
	{
		if (json != null && json.IsObject && ((IDictionary)json).Contains("effects") && json["effects"] != null && json["effects"].IsArray)
		{
			for (int i = 0; i < json["effects"].Count; i++)
				effects.Add(new SoulBoneEffectInfoObject(json["effects"][i]));
		}
	}

	public bool isEmpty
	{
		get { return soulBoneID < 0; }
	}

	/// <summary>The total of this bone's effects of one type.</summary>
	public float getEffectValue(SoulBoneType type)
	{
		float sum = 0f;
		foreach (SoulBoneEffectInfoObject e in effects)
		{
			if (e.type == type)
				sum += e.value;
		}
		return sum;
	}

	/// <summary>Soul gems to enhance a bone to the given level: 5 for level 1, 10 for level 2 and so on.</summary>
	public static int getLevelUpCost(int targetLevel)
	{
		return Mathf.Max(1, targetLevel) * levelUpCostStep;
	}

	/// <summary>Coins a bone sells for: 100 per star, raised by a tenth for each level. Star 3 at level 2 gives 360.</summary>
	public static int getSalePrice(int level, int star)
	{
		return Mathf.FloorToInt(basicSalePrice * Mathf.Max(1, star) * (1f + 0.1f * Mathf.Max(0, level)));
	}

	/// <summary>The localized name of a slot; random and None have their own entries.</summary>
	public static string getPostionName(SoulBonePosition position)
	{
		return DatabaseManager.getRuntime().localeString("soulBones", "position", ((int)position).ToString());
	}

	/// <summary>The localized name of a bone kind.</summary>
	public static string getSoulBoneTitleName(SoulBoneName name)
	{
		return DatabaseManager.getRuntime().localeString("soulBones", "name", ((int)name).ToString());
	}

	/// <summary>The localized text of the bonus for wearing count bones of one kind (2 or 4).</summary>
	public static string getSoulBoneBonusDescription(SoulBoneName name, int count)
	{
		return DatabaseManager.getRuntime().localeString("soulBones", "bonus", ((int)name).ToString(), count.ToString());
	}
}
