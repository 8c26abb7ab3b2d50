using System.Collections;
using LitJson;

/// <summary>
/// 【讀取排行榜】 Reads one leaderboard: rankingType 1 is all players, any other value the
/// player's country. The rows replace the matching list on the manager.
/// </summary>
public class DBCReadLeaderBoard : DBCommandBase
{
    private int rankingType;

    public DBCReadLeaderBoard(DatabaseManager dbm, int rankingType)
        : base(dbm)
    {
        this.rankingType = rankingType;
        priority = 100;
        targetAPI = "RankAction/readLeaderboard";
        apiDebugCode = "RDLB";
        data["rankingType"] = rankingType;
    }

    public override IEnumerator execute()
    {
        executing = Status.executing;
        yield return dbm.StartCoroutine(send());
        if (result.isSuccess && result.data != null && result.data.IsObject && result.data.Keys.Contains("leaderboard"))
        {
            dbm.setRankingList(rankingType, result.data["leaderboard"]);
        }
        executing = Status.completed;
    }
}
