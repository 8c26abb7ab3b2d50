/*
 * Loads the guild summary into dbm.guildSummary. readGuildSummary queues the command and waits
 * until it completes.
 */
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadBandSummaryExt
{
	public static System.Collections.IEnumerator readGuildSummary(this DatabaseManager dbm)
    {
        // 길드요약
        var readGuildSummary = new DBCreadBandSummary(dbm);
        dbm.commandQueue.push(readGuildSummary);
        while (readGuildSummary.executing != DBCommandBase.Status.completed)
            yield return null;
    }
}

public class DBCreadBandSummary : DBCommandBase {
    public DBCreadBandSummary(DatabaseManager dbm)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/readBandSummary";
        apiDebugCode = "GDRS";
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        if (result.isSuccess)
        {
            // A successful reply without "bandSummary" still replaces the summary, with a default
            // GuildSummaryInfoObject, so the old data is dropped. A failed reply keeps the old
            // summary.
            if (result.data.Keys.Contains("bandSummary"))
                dbm.guildSummary = new GuildSummaryInfoObject(result.data["bandSummary"]);
            else
                dbm.guildSummary = new GuildSummaryInfoObject();
        }

        executing = Status.completed;
    }
}
