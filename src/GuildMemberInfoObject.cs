/// <summary>
/// Extends a friend profile with guild-member data: a type code and battle and skill exp
/// contributions, current and total. Constructors first run the FriendInfoObject constructor for
/// the shared fields, then init sets these five, and sortByLoginTime orders members by a
/// type-weighted last connection time.
/// </summary>
[System.Serializable]
public class GuildMemberInfoObject : FriendInfoObject
{
    public int type;
    public int battleExpDevote;
    public int skillExpDevote;
    public int battleExpDevoteTotal;
    public int skillExpDevoteTotal;

    public GuildMemberInfoObject()
    {
    }

    public GuildMemberInfoObject(int memberId, int showId, int country, int tribalLevel, int totemId, MemberNameInfoObject nameInfo, string countryName, bool isFbFriend, string guildName, string guildShortname, long lastConnectionTime, int rank, string fbId, string fbName, string fbImageURL, long lastSendCloverTime, long lastAskCloverTime, int type, int battleExpDevote, int skillExpDevote, int battleExpDevoteTotal, int skillExpDevoteTotal) : base(memberId, showId, country, tribalLevel, totemId, nameInfo, countryName, isFbFriend, guildName, guildShortname, lastConnectionTime, rank, fbId, fbName, fbImageURL, lastSendCloverTime, lastAskCloverTime)
    {
        init(type, battleExpDevote, skillExpDevote, battleExpDevoteTotal, skillExpDevoteTotal);
    }

    public GuildMemberInfoObject(LitJson.JsonData json) : base(json)
    {
        // type falls back to -1 while the contribution counts fall back to 0.
        init(LitJson.JsonToValue.Int(json, "type", -1), LitJson.JsonToValue.Int(json, "battleExpDevote", 0), LitJson.JsonToValue.Int(json, "skillExpDevote", 0), LitJson.JsonToValue.Int(json, "battleExpDevoteTotal", 0), LitJson.JsonToValue.Int(json, "skillExpDevoteTotal", 0));
    }

    private void init(int type, int battleExpDevote, int skillExpDevote, int battleExpDevoteTotal, int skillExpDevoteTotal)
    {
        this.type = type;
        this.battleExpDevote = battleExpDevote;
        this.skillExpDevote = skillExpDevote;
        this.battleExpDevoteTotal = battleExpDevoteTotal;
        this.skillExpDevoteTotal = skillExpDevoteTotal;
    }

    public static int sortByLoginTime(GuildMemberInfoObject x, GuildMemberInfoObject y)
    {
        // Weights the connection time by 3 minus type and sorts by that weight, largest first.
        // Example: type 1 at time 1000 gives 2000 and type 2 at time 1500 gives 1500, so the type
        // 1 member comes first; type 3 always gives 0.
        long xTime = (3 - x.type) * x.lastConnectionTime;
        long yTime = (3 - y.type) * y.lastConnectionTime;
        return yTime.CompareTo(xTime);
    }
}
