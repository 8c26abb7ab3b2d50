using LitJson;

/// <summary>
/// One exploration zone of the watchtower as the tribe has it: its level and exp, and the dino out
/// exploring it (-1 for none) since when.
/// </summary>
public class Discovery
{
	public int id;
	public int level;
	public int exp;
	public int dinoID = -1;
	/// <summary>When the exploring started, in ms since 1970; 0 when none runs.</summary>
	public long startTime;

	public Discovery(int id, int level, int exp)
	{
		this.id = id;
		this.level = level;
		this.exp = exp;
	}

	public Discovery(JsonData json)
		: this(JsonToValue.Int(json, "id", -1), JsonToValue.Int(json, "level", 1), JsonToValue.Int(json, "exp", 0))
	{
		dinoID = JsonToValue.Int(json, "dinoId", -1);
		startTime = JsonToValue.Long(json, "startTime", 0);
	}

	public bool isExploring
	{
		get { return dinoID >= 0 && startTime > 0; }
	}
}
