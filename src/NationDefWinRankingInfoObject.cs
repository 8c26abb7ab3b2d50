/*
 * A ranking row for a nation's defence record, adding the total defence wins and the total tribal
 * construction value to the nation ranking base.
 */
using LitJson;

public class NationDefWinRankingInfoObject : NationRankingInfoObjectBase
{
    public int countryDefendWinCountTotal;
    public int tribalConstructionValueTotal;

    public NationDefWinRankingInfoObject()
    {
    }

    public NationDefWinRankingInfoObject(int standingsPoint, int country, int countryDefendWinCountTotal, int tribalConstructionValueTotal)
        : base(standingsPoint, country)
    {
        this.countryDefendWinCountTotal = countryDefendWinCountTotal;
        this.tribalConstructionValueTotal = tribalConstructionValueTotal;
    }

    public NationDefWinRankingInfoObject(JsonData json)
    {
        // The base parameterless constructor runs first. fillinData then dispatches to this
        // override, which reads the base keys before its own.
        fillinData(json);
    }

    override public void fillinData(JsonData json)
    {
        base.fillinData(json);
        this.countryDefendWinCountTotal = JsonToValue.Int(json, "countryDefendWinCountTotal", -1);
        this.tribalConstructionValueTotal = JsonToValue.Int(json, "tribalConstructionValueTotal", -1);
    }

    override public Pair<string, string> scores()
    {
        return new Pair<string, string>(countryDefendWinCountTotal.ToString(), tribalConstructionValueTotal.ToString());
    }
}
