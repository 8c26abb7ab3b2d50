/*
 * Sends an opponent's member id and a dino id to the PvP info endpoint through the command queue
 * and waits for completion. The reply is not stored on the DatabaseManager; on success its raw
 * text is only written to the log. The extension method shows no dialog on failure.
 */
using UnityEngine;
using LitJson;
using System.Collections;


[APItype.RequestingData]
public static class DBCshowPvpInfoExt
{
    public static IEnumerator showPvpInfo(this DatabaseManager dbm, long opponentID, int dinoID)
    {
        DBCshowPvpInfo showPvpInfo = new DBCshowPvpInfo(dbm, opponentID, dinoID);
        dbm.commandQueue.push(showPvpInfo);
        while (showPvpInfo.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
    }
}

public class DBCshowPvpInfo : DBCommandBase
{
    public DBCshowPvpInfo(DatabaseManager dbm, long opponentID, int dinoID)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "PvpAction/showPvpInfo";
        this.apiDebugCode = "PSPI";
        this.data["memberId"] = opponentID;
        this.data["dinoId"] = dinoID;
    }

    public override IEnumerator execute()
    {
        executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
        if (result.isSuccess) {
            Debug.Log(this.result.raw);
        }

        this.executing = Status.completed;
    }
}
