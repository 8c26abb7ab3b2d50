/// <summary>
/// Ranks a guild by level: fillinData reads the base ranking fields, then the lowercase "bandlevel"
/// key with -1 fallback into guildLevel, which score returns. The JSON constructor calls fillinData
/// after the base's parameterless constructor.
/// </summary>
public class GuildLevelRankingInfoObject : GuildRankingInfoObjectBase
{
    public int guildLevel;

    public GuildLevelRankingInfoObject()
    {
    }

    public GuildLevelRankingInfoObject(int standingsPoint, string guildName, string guildShort, int guildPopulation, int guildLevel) : base(standingsPoint, guildName, guildShort, guildPopulation)
    {
        this.guildLevel = guildLevel;
    }

    public GuildLevelRankingInfoObject(LitJson.JsonData json)
    {
        fillinData(json);
    }

    public override void fillinData(LitJson.JsonData json)
    {
        base.fillinData(json);
        guildLevel = LitJson.JsonToValue.Int(json, "bandlevel", -1);
    }

    public override int score()
    {
        return guildLevel;
    }
}
