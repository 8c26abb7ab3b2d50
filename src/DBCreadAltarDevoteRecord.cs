/*
 * Reads the record of resources given to the altar. readAltarDevoteRecord queues the command,
 * waits for it, and shows the error text when the result has a message. On success, execute
 * replaces dbm.guildAltarCurRecordList with a new GuildDynamicAltarDevoteRecordList built from the
 * whole reply data.
 */
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadAltarDevoteRecordExt
{
	public static System.Collections.IEnumerator readAltarDevoteRecord(this DatabaseManager dbm)
    {
        // 제단에 바친 자원 정보
        var readAltarDevoteRecord = new DBCreadAltarDevoteRecord(dbm);
        dbm.commandQueue.push(readAltarDevoteRecord);
        while (readAltarDevoteRecord.executing != DBCommandBase.Status.completed)
            yield return null;

        if(!string.IsNullOrEmpty(readAltarDevoteRecord.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(readAltarDevoteRecord.getErrorMessage()));
        }
    }
}

public class DBCreadAltarDevoteRecord : DBCommandBase {

    public DBCreadAltarDevoteRecord(DatabaseManager dbm)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/readAltarDevoteRecord";
        apiDebugCode = "RADR";
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        if (result.isSuccess)
        {
            // A failed read leaves the previous record list untouched.
            dbm.guildAltarCurRecordList = new GuildDynamicAltarDevoteRecordList(result.data);
        }

        executing = Status.completed;
    }
}
