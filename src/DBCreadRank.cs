using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.RequestingData]
public static class DBCreadRankExt
{
    public static IEnumerator readRank(this DatabaseManager dbm)
    {
        DBCreadRank cmd = new DBCreadRank(dbm);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【讀取排名】 API: readRank. Reads the tribe's rank again after its strength changed.
/// </summary>
public class DBCreadRank : DBCommandBase
{
    public DBCreadRank(DatabaseManager dbm) : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/readRank";
        apiDebugCode = "RDRK";
    }

    /// <summary>Takes the tribe's rank and rank group from the reply.</summary>
    public override IEnumerator execute()
    {
        executing = Status.executing;
        yield return dbm.StartCoroutine(send());
        if (result.isSuccess && result.data != null && result.data.IsObject)
        {
            dbm.tribeInfo.rank = JsonToValue.Int(result.data, "rank", dbm.tribeInfo.rank);
            dbm.tribeInfo.rankGroup = JsonToValue.Int(result.data, "rankGroup", dbm.tribeInfo.rankGroup);
        }
        executing = Status.completed;
    }
}
