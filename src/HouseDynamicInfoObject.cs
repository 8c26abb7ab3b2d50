using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// One house of a tribe as the server keeps it: its slot, kind and level, what it yields, who lives
/// in and defends it, the dinos whose souls are placed in it, and the damage it took in raids.
/// </summary>
public class HouseDynamicInfoObject
{
	public int id;
	public int type;
	public int level;
	public int positionID;
	public int profitType;
	public int photoID;
	public long profitStartTime;
	/// <summary>How many living places are unlocked.</summary>
	public int livingAreaSize;
	/// <summary>Durability lost in raids.</summary>
	public int damage;
	public List<int> peopleInHouse;
	public List<int> defendedAreaPeopleSequence;
	public List<int> equipDinoIds;
	public bool damaged;
	/// <summary>When the damage is repaired (ms since 1970); -1 when there is none.</summary>
	public long repairTime;

	public HouseDynamicInfoObject(int id, int type, int level, int positionID, int profitType, int photoID, long profitStartTime, int livingAreaSize, int damage,
	                              int[] peopleInHouse, int[] defendedAreaPeopleSequence, int[] equipDinoIds, bool damaged, long repairTime)
	{
		this.id = id;
		this.type = type;
		this.level = level;
		this.positionID = positionID;
		this.profitType = profitType;
		this.photoID = photoID;
		this.profitStartTime = profitStartTime;
		this.livingAreaSize = livingAreaSize;
		this.damage = damage;
		this.peopleInHouse = new List<int>(peopleInHouse ?? new int[0]);
		this.defendedAreaPeopleSequence = new List<int>(defendedAreaPeopleSequence ?? new int[0]);
		this.equipDinoIds = new List<int>(equipDinoIds ?? new int[0]);
		this.damaged = damaged;
		this.repairTime = repairTime;
	}

	public HouseDynamicInfoObject(JsonData json)
		: this(JsonToValue.Int(json, "id", -1), JsonToValue.Int(json, "type", -1), JsonToValue.Int(json, "level", -1), JsonToValue.Int(json, "positionID", -1),
		       JsonToValue.Int(json, "profitType", -1), JsonToValue.Int(json, "photoID", -1), JsonToValue.Long(json, "profitStartTime", -1),
		       JsonToValue.Int(json, "livingAreaSize", 0), JsonToValue.Int(json, "damage", 0),
		       JsonToValue.IntArray(json, "peopleInHouse", new int[0]), JsonToValue.IntArray(json, "defendedAreaPeopleSequence", new int[0]),
		       JsonToValue.IntArray(json, "equipDinoIds", new int[0]), JsonToValue.Bool(json, "damaged", false), JsonToValue.Long(json, "repairTime", -1))
	{
	}
}
