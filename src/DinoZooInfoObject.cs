using LitJson;

/// <summary>
/// One dino zoo plot of a tribe: its slot, the dino living in it (-1 for none), when it started
/// to yield, and whether it is still being built.
/// </summary>
public class DinoZooInfoObject
{
	public int id;
	public int positionID;
	public int dinoID;
	public long profitStartTime;
	public bool isBuilding;

	public DinoZooInfoObject()
	{
		id = -1;
		positionID = -1;
		dinoID = -1;
		profitStartTime = -1;
		isBuilding = false;
	}

	public DinoZooInfoObject(int id, int positionID, int dinoID, long profitStartTime, bool isBuilding)
	{
		this.id = id;
		this.positionID = positionID;
		this.dinoID = dinoID;
		this.profitStartTime = profitStartTime;
		this.isBuilding = isBuilding;
	}

	public DinoZooInfoObject(JsonData json)
		: this(JsonToValue.Int(json, "id", -1), JsonToValue.Int(json, "positionID", -1), JsonToValue.Int(json, "dinoID", -1),
		       JsonToValue.Long(json, "profitStartTime", -1), JsonToValue.Bool(json, "isBuilding", false))
	{
	}
}
