/*
 * Loads the guild detail. readGuildDetail queues the command and waits for it. On success with a
 * "bandDetail" object, execute replaces dbm.guildDetail, whose skillInfo entries other commands
 * here then update in place.
 */
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadBandDetailExt
{
	public static System.Collections.IEnumerator readGuildDetail(this DatabaseManager dbm)
    {
        // 길드상세 정보
        var readGuildDetail = new DBCreadBandDetail(dbm);
        dbm.commandQueue.push(readGuildDetail);
        while (readGuildDetail.executing != DBCommandBase.Status.completed)
            yield return null;
    }
}

public class DBCreadBandDetail : DBCommandBase {
    public DBCreadBandDetail(DatabaseManager dbm)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/readBandDetail";
        apiDebugCode = "GDRD";
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        // Otherwise the previous guildDetail is kept.
        if (result.isSuccess && result.data.Keys.Contains("bandDetail"))
            dbm.guildDetail = new GuildDetailInfoObject(result.data["bandDetail"]);

        executing = Status.completed;
    }
}
