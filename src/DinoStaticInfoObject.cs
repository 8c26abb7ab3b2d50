using UnityEngine;
using LitJson;

/// <summary>
/// The fixed figures of one dino species: its star level, stats at level 1 and at the top level,
/// level cap, evolution group, zoo type, abilities and the skin it wears by default.
/// </summary>
[System.Serializable]
public class DinoStaticInfoObject
{
	public int id;
	public int starLevel;
	public int evoID;
	public int maxLevel;
	public int baseHP;
	public int maxHP;
	public int baseATK;
	public int maxATK;
	public float atkSpeed;
	public float criticalHitRate;
	public int defense;
	public int dinoZooType;
	public int dinoAbilityId;
	public int defenseAbilityId;
	public int discoverAbilityId;
	public int equipDefenseType;
	public int defaultSkinId;
	public int requiredWood;
	public int requiredStone;
	/// <summary>The skins this species can wear, the default one first.</summary>
	public System.Collections.Generic.List<int> availableSkinIdList = new System.Collections.Generic.List<int>();

	public DinoStaticInfoObject()
	{
		id = -1;
		evoID = -1;
		defaultSkinId = -1;
	}

	/// <summary>Missing numbers become -1, except the stats and the rates which become 0.</summary>
	public DinoStaticInfoObject(JsonData json)
	{
		id = JsonToValue.Int(json, "id", -1);
		starLevel = JsonToValue.Int(json, "starLevel", -1);
		evoID = JsonToValue.Int(json, "evoID", -1);
		maxLevel = JsonToValue.Int(json, "maxLevel", -1);
		baseHP = JsonToValue.Int(json, "baseHP", 0);
		maxHP = JsonToValue.Int(json, "maxHP", 0);
		baseATK = JsonToValue.Int(json, "baseATK", 0);
		maxATK = JsonToValue.Int(json, "maxATK", 0);
		atkSpeed = JsonToValue.Float(json, "atkSpeed", 0f);
		criticalHitRate = JsonToValue.Float(json, "criticalHitRate", 0f);
		defense = JsonToValue.Int(json, "defense", 0);
		dinoZooType = JsonToValue.Int(json, "dinoZooType", -1);
		dinoAbilityId = JsonToValue.Int(json, "dinoAbilityId", -1);
		defenseAbilityId = JsonToValue.Int(json, "defenseAbilityId", -1);
		discoverAbilityId = JsonToValue.Int(json, "discoverAbilityId", -1);
		equipDefenseType = JsonToValue.Int(json, "equipDefenseType", -1);
		// A species without its own default skin wears the skin numbered after itself.
		defaultSkinId = JsonToValue.Int(json, "defaultSkinId", id);
		requiredWood = JsonToValue.Int(json, "requiredWood", 0);
		requiredStone = JsonToValue.Int(json, "requiredStone", 0);
		availableSkinIdList.Add(defaultSkinId);
		foreach (int skin in JsonToValue.IntArray(json, "availableSkinIdList", new int[0]))
		{
			if (!availableSkinIdList.Contains(skin))
				availableSkinIdList.Add(skin);
		}
	}

	/// <summary>HP at a level: a straight line from baseHP at level 1 to maxHP at maxLevel.</summary>
	public int getHP(int level)
	{
		return lerpByLevel(baseHP, maxHP, level);
	}

	/// <summary>Attack at a level: a straight line from baseATK at level 1 to maxATK at maxLevel.</summary>
	public int getATK(int level)
	{
		return lerpByLevel(baseATK, maxATK, level);
	}

	int lerpByLevel(int from, int to, int level)
	{
		if (maxLevel <= 1)
			return to;
		float t = (Mathf.Clamp(level, 1, maxLevel) - 1) / (float)(maxLevel - 1);
		return Mathf.FloorToInt(from + (to - from) * t);
	}
}
