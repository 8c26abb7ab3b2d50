/// <summary>
/// Reads a friend's village as the opponent of a friend battle (vsfriend): the reply is a raid
/// read's (pvpSet, tribal, bandSummary).
/// </summary>
public class DBCreadFriendPvp : DBCreadRaidPvp
{
    public DBCreadFriendPvp(DatabaseManager dbm, int friendId)
        : base(dbm, PvpModeSet.vsfriend)
    {
        this.targetAPI = "PvpAction/readFriendPvp";
        this.apiDebugCode = "RDFP";
        this.data["friendId"] = friendId;
    }
}
