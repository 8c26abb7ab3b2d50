/// <summary>
/// Ranks a guild by total construction value: fillinData first lets the base read the shared
/// ranking fields, then reads "tribalConstructionValueTotal" with -1 fallback, and score returns
/// that total. The JSON constructor runs the base's parameterless constructor and then calls
/// fillinData itself.
/// </summary>
public class GuildConstructionValueRankingInfoObject : GuildRankingInfoObjectBase
{
    public int tribalConstructionValueTotal;

    public GuildConstructionValueRankingInfoObject()
    {
    }

    public GuildConstructionValueRankingInfoObject(int standingsPoint, string guildName, string guildShort, int guildPopulation, int tribalConstructionValueTotal) : base(standingsPoint, guildName, guildShort, guildPopulation)
    {
        this.tribalConstructionValueTotal = tribalConstructionValueTotal;
    }

    public GuildConstructionValueRankingInfoObject(LitJson.JsonData json)
    {
        fillinData(json);
    }

    public override void fillinData(LitJson.JsonData json)
    {
        base.fillinData(json);
        tribalConstructionValueTotal = LitJson.JsonToValue.Int(json, "tribalConstructionValueTotal", -1);
    }

    public override int score()
    {
        return tribalConstructionValueTotal;
    }
}
