using LitJson;

/// <summary>The tribe's own figures in the house of chiefs: how many boosts it gave today and its points there.</summary>
public class HouseOfChiefsMemberInfoObject
{
	public int assistanceNum;
	public int hocPoint;
	/// <summary>The dino the tribe placed in the house of chiefs; -1 for none.</summary>
	public int dinoID = -1;
	/// <summary>When the tribe's place in the house of chiefs ends, in ms since 1970.</summary>
	public long endTime;

	public HouseOfChiefsMemberInfoObject()
	{
	}

	public HouseOfChiefsMemberInfoObject(JsonData json)
	{
		assistanceNum = JsonToValue.Int(json, "assistanceNum", 0);
		hocPoint = JsonToValue.Int(json, "hocPoint", 0);
		dinoID = JsonToValue.Int(json, "dinoId", -1);
		endTime = JsonToValue.Long(json, "endTime", 0);
	}
}
