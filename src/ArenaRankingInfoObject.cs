/*
 * An arena leaderboard row that adds the player's arena rank to the shared ranking data.
 * fillinData lets the base class parse its fields before reading arenaRank. scores shows that rank
 * as the primary text, with an empty secondary one.
 */
using System;

using LitJson;

/// <summary>
/// 競技場排行資訊物件
/// </summary>
[Serializable]
public class ArenaRankingInfoObject : RankingInfoObjectBase
{
    public int arenaRank;

    public ArenaRankingInfoObject()
    {
    }

    public ArenaRankingInfoObject(int standingsPoint, int arenaRank, FriendInfoObject memberInfo)
        : base(standingsPoint, memberInfo)
    {
        this.arenaRank = arenaRank;
    }

    public ArenaRankingInfoObject(JsonData json)
    {
        fillinData(json);
    }

    public override void fillinData(JsonData json)
    {
        base.fillinData(json);

        arenaRank = LitJson.JsonToValue.Int(json, "arenaRank", -1);
    }

    public override Pair<string, string> scores()
    {
        return new Pair<string, string>(arenaRank.ToString(), string.Empty);
    }
}
