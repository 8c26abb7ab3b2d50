/*
 * Loads the recommended guilds. readBandRecommend queues the command and waits for completion.
 * Execute hands the reply's "bandList" to dbm.setRecommendGuildList, but only on success with that
 * key present. No dialog is shown when the request fails.
 */
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadBandRecommendExt
{
	public static System.Collections.IEnumerator readBandRecommend(this DatabaseManager dbm)
    {
        // 추천 길드 정보
        var readBandRecommend = new DBCreadBandRecommend(dbm);
        dbm.commandQueue.push(readBandRecommend);
        while (readBandRecommend.executing != DBCommandBase.Status.completed)
            yield return null;
    }
}

public class DBCreadBandRecommend : DBCommandBase {
    public DBCreadBandRecommend(DatabaseManager dbm)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/readBandRecommend";
        apiDebugCode = "RBRE";
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        if (result.isSuccess && result.data.Keys.Contains("bandList"))
            dbm.setRecommendGuildList(result.data["bandList"]);

        executing = Status.completed;
    }
}
