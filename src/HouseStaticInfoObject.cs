using LitJson;

/// <summary>
/// One level of one house type: what building or upgrading to it costs and needs, and the
/// durability and room the house has at that level. Missing keys become -1.
/// </summary>
public class HouseStaticInfoObject
{
	public int type { get; private set; }
	public int level { get; private set; }
	public int requiredTribalLv { get; private set; }
	public int requiredWood { get; private set; }
	public int requiredStone { get; private set; }
	public long buildTime { get; private set; }
	public int hp { get; private set; }
	public int capacity { get; private set; }

	public HouseStaticInfoObject(int type, int level, int requiredTribalLv, int requiredWood, int requiredStone, long buildTime, int hp, int capacity)
	{
		init(type, level, requiredTribalLv, requiredWood, requiredStone, buildTime, hp, capacity);
	}

	public HouseStaticInfoObject(JsonData json)
	{
		init(JsonToValue.Int(json, "type", -1), JsonToValue.Int(json, "level", -1), JsonToValue.Int(json, "requiredTribalLv", -1),
		     JsonToValue.Int(json, "requiredWood", -1), JsonToValue.Int(json, "requiredStone", -1), JsonToValue.Long(json, "buildTime", -1),
		     JsonToValue.Int(json, "hp", -1), JsonToValue.Int(json, "capacity", -1));
	}

	void init(int type, int level, int requiredTribalLv, int requiredWood, int requiredStone, long buildTime, int hp, int capacity)
	{
		this.type = type;
		this.level = level;
		this.requiredTribalLv = requiredTribalLv;
		this.requiredWood = requiredWood;
		this.requiredStone = requiredStone;
		this.buildTime = buildTime;
		this.hp = hp;
		this.capacity = capacity;
	}
}
