using LitJson;

/// <summary>
/// One level of one exploration zone: the exp to reach the next level, how long exploring takes and
/// the exp one exploration brings, the tribe level it needs, and the buffs the level gives (a
/// DiscoverBuffSet name and its rate).
/// </summary>
public class DiscoveryStaticInfoObject
{
	public int id { get; private set; }
	public int level { get; private set; }
	public int exp { get; private set; }
	public long exploreTime { get; private set; }
	public int exploreExp { get; private set; }
	public int requiredTribalLv { get; private set; }
	public string buffName { get; private set; }
	public float buffRate { get; private set; }

	public DiscoveryStaticInfoObject(JsonData json)
	{
		id = JsonToValue.Int(json, "id", -1);
		level = JsonToValue.Int(json, "level", -1);
		exp = JsonToValue.Int(json, "exp", -1);
		exploreTime = JsonToValue.Long(json, "exploreTime", -1);
		exploreExp = JsonToValue.Int(json, "exploreExp", 0);
		requiredTribalLv = JsonToValue.Int(json, "requiredTribalLv", -1);
		buffName = JsonToValue.String(json, "buff", string.Empty);
		buffRate = JsonToValue.Float(json, "buffRate", 0f);
	}
}
