using LitJson;

/// <summary>
/// How many members of one position (GuildIdentity value in type) a guild of a level may have.
/// </summary>
[System.Serializable]
public class GuildStaticMemberTypeInfoObject
{
	public int level;
	public int type;
	public int amount;

	public GuildStaticMemberTypeInfoObject(int level, int type, int amount)
	{
		init(level, type, amount);
	}

	/// <summary>Missing keys become -1.</summary>
	public GuildStaticMemberTypeInfoObject(JsonData json)
	{
		init(JsonToValue.Int(json, "level", -1), JsonToValue.Int(json, "type", -1), JsonToValue.Int(json, "amount", -1));
	}

	void init(int level, int type, int amount)
	{
		this.level = level;
		this.type = type;
		this.amount = amount;
	}
}
