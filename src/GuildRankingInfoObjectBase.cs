/// <summary>
/// Base for guild ranking entries: standings point, guild name, short name and population.
/// fillinData reads them from "standingsPoint", "bandName", "bandShortName" and "bandPopulation"
/// with -1 or empty fallbacks; the subclasses here override it to call the base first and then read
/// one metric, and override score, which returns 0 here, to return that metric. The JSON
/// constructor calls the virtual fillinData.
/// </summary>
public class GuildRankingInfoObjectBase : IConvertFromJson
{
    public int standingsPoint;
    public string guildName;
    public string guildShort;
    public int guildPopulation;

    public GuildRankingInfoObjectBase()
    {
    }

    public GuildRankingInfoObjectBase(int standingsPoint, string guildName, string guildShort, int guildPopulation)
    {
        init(standingsPoint, guildName, guildShort, guildPopulation);
    }

    public GuildRankingInfoObjectBase(LitJson.JsonData json)
    {
        fillinData(json);
    }

    public virtual void fillinData(LitJson.JsonData json)
    {
        init(LitJson.JsonToValue.Int(json, "standingsPoint", -1), LitJson.JsonToValue.String(json, "bandName", string.Empty), LitJson.JsonToValue.String(json, "bandShortName", string.Empty), LitJson.JsonToValue.Int(json, "bandPopulation", -1));
    }

    private void init(int standingsPoint, string guildName, string guildShort, int guildPopulation)
    {
        this.standingsPoint = standingsPoint;
        this.guildName = guildName;
        this.guildShort = guildShort;
        this.guildPopulation = guildPopulation;
    }

    public virtual int score()
    {
        return 0;
    }
}
