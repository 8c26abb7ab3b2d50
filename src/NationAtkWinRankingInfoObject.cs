/*
 * A ranking row for a nation's attack record, adding the total attack wins and the total dino
 * growth to the nation ranking base.
 */
using LitJson;

public class NationAtkWinRankingInfoObject : NationRankingInfoObjectBase
{
    public int countryAttackWinCountTotal;
    public int dinoGrowthValueTotal;

    public NationAtkWinRankingInfoObject()
    {
    }

    public NationAtkWinRankingInfoObject(int standingsPoint, int country, int countryAttackWinCountTotal, int dinoGrowthValueTotal)
        : base(standingsPoint, country)
    {
        this.countryAttackWinCountTotal = countryAttackWinCountTotal;
        this.dinoGrowthValueTotal = dinoGrowthValueTotal;
    }

    public NationAtkWinRankingInfoObject(JsonData json)
    {
        fillinData(json);
    }

    override public void fillinData(JsonData json)
    {
        base.fillinData(json);
        this.countryAttackWinCountTotal = JsonToValue.Int(json, "countryAttackWinCountTotal", -1);
        this.dinoGrowthValueTotal = JsonToValue.Int(json, "dinoGrowthValueTotal", -1);
    }

    override public Pair<string, string> scores()
    {
        // Both scores are raw totals shown as they are; a missing key shows its -1 default.
        return new Pair<string, string>(countryAttackWinCountTotal.ToString(), dinoGrowthValueTotal.ToString());
    }
}
