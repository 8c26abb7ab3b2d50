/*
 * A ranking row for a member's attack record, adding a win count and a total attack count to the
 * shared ranking base.
 */
using LitJson;

public class MemberAtkWinRankingInfoObject : RankingInfoObjectBase
{
    public int atkWinCount;
    public int atkTotal;

    public MemberAtkWinRankingInfoObject()
    {
    }

    public MemberAtkWinRankingInfoObject(int standingsPoint, int atkWinCount, int atkTotal, FriendInfoObject memberInfo)
        : base(standingsPoint, memberInfo)
    {
        this.atkWinCount = atkWinCount;
        this.atkTotal = atkTotal;
    }

    public MemberAtkWinRankingInfoObject(JsonData json)
    {
        fillinData(json);
    }

    override public void fillinData(JsonData json)
    {
        base.fillinData(json);
        this.atkWinCount = JsonToValue.Int(json, "attackWinCount", -1);
        this.atkTotal = JsonToValue.Int(json, "attackTotal", -1);
    }

    override public Pair<string, string> scores()
    {
        // The second score is the win rate by integer division: 7 wins out of 9 gives 700 / 9 =
        // 77, shown as "77%". A total of 0 or below shows "--".
        return new Pair<string, string>(atkWinCount.ToString(), (atkTotal > 0 ? ((atkWinCount * 100 / atkTotal).ToString() + "%") : "--"));
    }
}
