/*
 * Describes what it costs to unlock one housing slot: the house type and slot number, the tribe
 * level needed, the wood, stone and soul gem costs, and a separate soul gem cost for unlocking
 * early. Values come from arguments or from a JSON entry and cannot be changed from outside
 * afterwards.
 */
using System;
using LitJson;

[Serializable]
public class LivingAreaRequirement
{
    public HouseType type { get; private set; }
    public int slotID { get; private set; } 
    public int requiredTribalLv { get; private set; }
    public int requiredWood { get; private set; }
    public int requiredStone { get; private set; }
    public int requiredSoulgem { get; private set; }
	public int earlyAccessRequiredSoulgem { get; private set; } // 提前解鎖所需靈石數

	public LivingAreaRequirement()
    {
    }

	public LivingAreaRequirement(HouseType type, int slotID, int requiredTribalLv, int requiredWood, int requiredStone, int requiredSoulgem, int earlyAccessRequiredSoulgem)
    {
        init(type, slotID, requiredTribalLv, requiredWood, requiredStone, requiredSoulgem, earlyAccessRequiredSoulgem);
    }

	public LivingAreaRequirement(JsonData json)
    {
		// The "number" key feeds slotID and "earlyRequiredSoulgem" feeds
		// earlyAccessRequiredSoulgem; a missing type casts -1 to HouseType.
		init((HouseType)JsonToValue.Int(json, "type", -1),
			 JsonToValue.Int(json, "number", -1),
			 JsonToValue.Int(json, "requiredTribalLv", -1),
			 JsonToValue.Int(json, "requiredWood", -1),
			 JsonToValue.Int(json, "requiredStone", -1),
			 JsonToValue.Int(json, "requiredSoulgem", -1),
			 JsonToValue.Int(json, "earlyRequiredSoulgem", -1));
    }

	private void init(HouseType type, int slotID, int requiredTribalLv, int requiredWood, int requiredStone, int requiredSoulgem, int earlyAccessRequiredSoulgem)
    {
        this.type = type;
        this.slotID = slotID;
        this.requiredTribalLv = requiredTribalLv;
        this.requiredWood = requiredWood;
        this.requiredStone = requiredStone;
        this.requiredSoulgem = requiredSoulgem;
		this.earlyAccessRequiredSoulgem = earlyAccessRequiredSoulgem;
    }
}
