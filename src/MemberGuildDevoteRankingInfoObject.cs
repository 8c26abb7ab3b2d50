/*
 * A ranking row for a member's guild contribution, adding a skill experience total to the shared
 * ranking base.
 */
using LitJson;

public class MemberGuildDevoteRankingInfoObject : RankingInfoObjectBase
{
    public int skillExpDevoteTotal;

    public MemberGuildDevoteRankingInfoObject()
    {
    }

    public MemberGuildDevoteRankingInfoObject(int standingsPoint, int skillExpDevoteTotal, FriendInfoObject memberInfo)
        : base(standingsPoint, memberInfo)
    {
        this.skillExpDevoteTotal = skillExpDevoteTotal;
        
    }

    public MemberGuildDevoteRankingInfoObject(JsonData json)
    {
        // Calls the overridden fillinData, which lets the base read its own keys first.
        fillinData(json);
    }

    override public void fillinData(JsonData json)
    {
        base.fillinData(json);
        this.skillExpDevoteTotal = JsonToValue.Int(json, "skillExpDevoteTotal", -1);
    }

    override public Pair<string, string> scores()
    {
        // Only one score applies, so the second is empty.
        return new Pair<string, string>(skillExpDevoteTotal.ToString(), string.Empty);
    }
}
