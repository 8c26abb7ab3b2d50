using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// A set of six soul-bone slots a dino can wear: the ids in each slot (-1 for empty), the bones
/// themselves looked up from the backpack, its name and the dino wearing it (-1 for none).
/// </summary>
[System.Serializable]
public class SoulBoneSet
{
	public const int slotCount = 6;

	public int id;
	public string name;
	public int dinoID;
	public List<int> soulBonesID;
	public List<SoulBoneInfoObject> soulBones;

	public SoulBoneSet(int id, string name, List<int> soulBonesID, int dinoID)
	{
		this.id = id;
		this.name = name;
		this.dinoID = dinoID;
		this.soulBonesID = new List<int>(soulBonesID ?? new List<int>());
		while (this.soulBonesID.Count < slotCount)
			this.soulBonesID.Add(-1);
		soulBones = new List<SoulBoneInfoObject>();
		for (int i = 0; i < this.soulBonesID.Count; i++)
			soulBones.Add(emptyBone(i + 1));
	}

	public SoulBoneSet(JsonData json)
		: this(JsonToValue.Int(json, "id", -1), JsonToValue.String(json, "name", "unnamed"),
		       new List<int>(JsonToValue.IntArray(json, "soulBonesID", new int[0])), JsonToValue.Int(json, "dinoID", -1))
	{
	}

	static SoulBoneInfoObject emptyBone(int slotID)
	{
		return new SoulBoneInfoObject(-1, slotID, -1, -1, 0, new List<SoulBoneEffectInfoObject>(), false, false);
	}

	/// <summary>
	/// Fills soulBones from the backpack by the ids of the slots and marks the found bones as
	/// equipped; a slot whose bone is not there is shown empty.
	/// </summary>
	public void setSoulBoneInfos(List<SoulBoneInfoObject> backpack)
	{
		for (int i = 0; i < soulBonesID.Count; i++)
		{
			SoulBoneInfoObject bone = null;
			if (soulBonesID[i] >= 0 && backpack != null)
				bone = backpack.Find(x => x.soulBoneID == soulBonesID[i]);
			if (bone != null)
			{
				bone.isEquipped = true;
				soulBones[i] = bone;
			}
			else
			{
				soulBones[i] = emptyBone(i + 1);
			}
		}
	}

	/// <summary>How many bones of each kind the set holds; empty slots are not counted.</summary>
	public Dictionary<SoulBoneName, int> getSoulBoneKindCount()
	{
		Dictionary<SoulBoneName, int> result = new Dictionary<SoulBoneName, int>();
		foreach (SoulBoneInfoObject bone in soulBones)
		{
			if (bone == null || bone.soulBoneID < 0)
				continue;
			int n;
			result.TryGetValue(bone.name, out n);
			result[bone.name] = n + 1;
		}
		return result;
	}

	/// <summary>
	/// The total a set gives to one stat: the effects of its bones plus the kind bonuses it has
	/// reached (2 and 4 bones of one kind). A null set gives 0.
	/// </summary>
	public static float getValueForSoulBoneType(SoulBoneType type, SoulBoneSet set, TribalInfoObject tribe, DatabaseManager dbManager)
	{
		if (set == null)
			return 0f;
		if (tribe != null)
			set.setSoulBoneInfos(tribe.soulBoneBackPack);
		float sum = 0f;
		foreach (SoulBoneInfoObject bone in set.soulBones)
		{
			if (bone != null && bone.soulBoneID >= 0)
				sum += bone.getEffectValue(type);
		}
		if (dbManager != null && dbManager.soulBoneBonusStaticInfo != null)
		{
			foreach (KeyValuePair<SoulBoneName, int> kind in set.getSoulBoneKindCount())
			{
				foreach (SoulBoneBonusStaticInfo bonus in dbManager.soulBoneBonusStaticInfo)
				{
					if (bonus.name == kind.Key && kind.Value >= bonus.count && bonus.effectInfo.type == type)
						sum += bonus.effectInfo.value;
				}
			}
		}
		return sum;
	}
}
