/*
 * Holds the static definition of a soldier type: id, attack type, HP and DPS multipliers and skill
 * id arrays, read from and written to JSON with matching keys.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoldierStaticInfoObject 
{
	public int id = 0;
	public int attackType= 0;
	public float hpMultiplier = 0;
	public float dpsMultiplier = 0;
	/// <summary>
	/// Both arrays stay null after the parameterless constructor, since it never calls init.
	/// </summary>
	public int[] activeSkills;
	public int[] passiveSkills;
	public SoldierStaticInfoObject()
	{
		
	}
	public SoldierStaticInfoObject(int id, int attackType, float hpMultiplier, float dpsMultiplier, int[] activeSkills, int[] passiveSkills)
	{
		init(id, attackType,hpMultiplier, dpsMultiplier, activeSkills, passiveSkills);
	}

	public SoldierStaticInfoObject(LitJson.JsonData json)
	{
		// Missing multipliers default to 1 and missing skill lists to empty arrays; id and type
		// default to -1.
		init(	LitJson.JsonToValue.Int(json, "id", -1), 
				LitJson.JsonToValue.Int(json, "type", -1),
				LitJson.JsonToValue.Float(json, "hpMultiplier", 1),
				LitJson.JsonToValue.Float(json, "dpsMultiplier", 1),
				LitJson.JsonToValue.IntArray(json, "activeSkills", new int[0]),
				LitJson.JsonToValue.IntArray(json, "passiveSkills", new int[0])  );
	}

	private void init(int id, int attackType,float hpMultiplier, float dpsMultiplier, int[] activeSkills, int[] passiveSkills)
	{
		this.id = id;
		this.attackType = attackType;
		this.hpMultiplier = hpMultiplier;
		this.dpsMultiplier = dpsMultiplier;
		// The arrays are kept by reference, not copied.
		this.activeSkills = activeSkills;
		this.passiveSkills = passiveSkills;
	}

	public string ToJsonString()
	{
		// Uses the same keys the JSON constructor reads, so the output can be read back.
		return  LitJson.JsonMapper.ToJson(new Dictionary<string, object>{
			{"id", id},
			{"type", attackType},
			{"hpMultiplier", hpMultiplier},
			{"dpsMultiplier", dpsMultiplier},
			{"activeSkills", activeSkills},
			{"passiveSkills", passiveSkills}});
	}
}
