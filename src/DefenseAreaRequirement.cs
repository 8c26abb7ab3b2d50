/*
 * Holds one defence slot's requirement: a house type, a slot number and the required tribal level.
 * Values are read from JSON, with -1 for missing keys.
 */
using UnityEngine;
using LitJson;



[System.Serializable]
public class DefenseAreaRequirement
{
    public DefenseAreaRequirement() {
	}
	
	public DefenseAreaRequirement(HouseType type, int slotID, int requiredTribalLv) {
		init(type, slotID, requiredTribalLv);
	}
	
	/// <summary>
	/// The JSON key number fills slotID, and type is cast to HouseType.
	/// </summary>
	public DefenseAreaRequirement(JsonData json) {
		init(
			(HouseType)JsonToValue.Int(json, "type", -1),
			JsonToValue.Int(json, "number", -1),
			JsonToValue.Int(json, "requiredTribalLv", -1)
		);
	}
	
	private void init(HouseType type, int slotID, int requiredTribalLv) {
		this.type = type;
		this.slotID = slotID;
		this.requiredTribalLv = requiredTribalLv;
	}
	
	public HouseType type {get; private set;}
	public int slotID {get; private set;}
	public int requiredTribalLv {get; private set;}
}
