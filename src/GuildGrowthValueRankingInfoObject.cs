/// <summary>
/// Ranks a guild by total dino growth value: fillinData reads the base ranking fields, then
/// "dinoGrowthValueTotal" with -1 fallback, and score returns that total. The JSON constructor
/// calls fillinData after the base's parameterless constructor.
/// </summary>
public class GuildGrowthValueRankingInfoObject : GuildRankingInfoObjectBase
{
    public int dinoGrowthValueTotal;

    public GuildGrowthValueRankingInfoObject()
    {
    }

    public GuildGrowthValueRankingInfoObject(int standingsPoint, string guildName, string guildShort, int guildPopulation, int dinoGrowthValueTotal) : base(standingsPoint, guildName, guildShort, guildPopulation)
    {
        this.dinoGrowthValueTotal = dinoGrowthValueTotal;
    }

    public GuildGrowthValueRankingInfoObject(LitJson.JsonData json)
    {
        fillinData(json);
    }

    public override void fillinData(LitJson.JsonData json)
    {
        base.fillinData(json);
        dinoGrowthValueTotal = LitJson.JsonToValue.Int(json, "dinoGrowthValueTotal", -1);
    }

    public override int score()
    {
        return dinoGrowthValueTotal;
    }
}
