/*
 * Holds one soldier's type, attack type, buffs and skill id arrays, read from and written to JSON
 * with the same keys. The field type maps to "id", attackType to "type" and attackBuff to
 * "atkBuff", so ToJsonString output can be read back by the JSON constructor.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoldierInfoObject {
	public int type = 0;
	public int attackType= 0;
	public float hpBuff = 0;
	public float attackBuff = 0;
	public int[] activeSkills = new int[0];
	public int[] passiveSkills = new int[0];
	public SoldierInfoObject()
	{
		// All numbers are 0 and both arrays are empty, so nothing is null after default
		// construction.
		init(0, 0, 0, 0, new int[0], new int[0]);
	}
	public SoldierInfoObject(int type, int attackType, float hpBuff, float attackBuff, int[] activeSkills, int[] passiveSkills)
	{
		init(type, attackType, hpBuff, attackBuff, activeSkills, passiveSkills);
	}
	public SoldierInfoObject(LitJson.JsonData json)
	{
		// Missing numbers become -1 here, unlike the zeros of the default constructor.
		init(	LitJson.JsonToValue.Int(json, "id", -1), 
				LitJson.JsonToValue.Int(json, "type", -1),
				LitJson.JsonToValue.Float(json, "hpBuff", -1),
				LitJson.JsonToValue.Float(json, "atkBuff", -1),
				LitJson.JsonToValue.IntArray(json, "activeSkills", new int[0]),
				LitJson.JsonToValue.IntArray(json, "passiveSkills", new int[0])  );
	}

	private void init(int type, int attackType, float hpBuff, float attackBuff, int[] activeSkills, int[] passiveSkills)
	{
		this.type = type;
		this.attackType = attackType;
		this.hpBuff = hpBuff;
		this.attackBuff = attackBuff;
		// The arrays are stored by reference, so the caller's arrays are shared, not copied.
		this.activeSkills = activeSkills;
		this.passiveSkills = passiveSkills;
	}

	public string ToJsonString()
	{
		// Writes the same keys that the JSON constructor reads.
		return  LitJson.JsonMapper.ToJson(new Dictionary<string, object>{
			{"id", type},
			{"type", attackType},
			{"hpBuff", hpBuff},
			{"atkBuff", attackBuff},
			{"activeSkills", activeSkills},
			{"passiveSkills", passiveSkills}});
	}
}
