/*
 * Starts an arena rematch from a DvD log entry, identified by its arena log id. On success it
 * stores the returned arena set in TryAgain mode, together with the enemy tribe nested inside it.
 * The extension method queues the command, checks each frame until it completes, and shows the
 * error message on failure. It then logs and passes the success flag to the callback.
 */
using LitJson;
using System.Collections;
using UnityEngine;

[APItype.RequestingData]
public static class DBCtryAgainArenaExt
{
    public static IEnumerator tryAgainArena(this DatabaseManager dbm, DvDlogSummaryInfoObject dvdlogSummyInfo, System.Action<bool> isSuccess)
    {
        DBCtryAgainArena tryAgainArena = new DBCtryAgainArena(dbm, dvdlogSummyInfo);
        dbm.commandQueue.push(tryAgainArena);
        while (tryAgainArena.executing != DBCommandBase.Status.completed) {
            yield return null;
        }

        if (!tryAgainArena.result.isSuccess) {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(tryAgainArena.getErrorMessage(), string.Empty));
        }
        Debug.Log("isSuccess: " + tryAgainArena.result.isSuccess);
        isSuccess.Invoke(tryAgainArena.result.isSuccess);
    }
}

public class DBCtryAgainArena : DBCommandBase
{
    public DBCtryAgainArena(DatabaseManager dbm, DvDlogSummaryInfoObject dvdlogSummyInfo)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "PvpAction/tryAgainArena";
        // This debug code is the same one the PvP try-again command uses.
        this.apiDebugCode = "PATA";
        this.data["arenaLogId"] = dvdlogSummyInfo.dvdID;
    }

    public override IEnumerator execute()
    {
        this.executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
        if (this.result.isSuccess) {
            if (this.result.data.Contains("arenaSet")) {
                Debug.Log("get arena set");
                this.dbm.arenaSetInfoObject = new ArenaSetInfoObject(this.result.data["arenaSet"]);                
                this.dbm.arenaSetInfoObject.arenaMode = ArenaModeSet.TryAgain;
                // This log line reads the member's name, so a successful reply's arenaSet must
                // carry member info or the line throws.
                Debug.Log("set:" + this.dbm.arenaSetInfoObject.memberInfo.memberNameInfoObject.name);
                // The tribe is read from inside arenaSet, not from the top level of the reply.
                if (this.result.data["arenaSet"].Contains("tribal"))
                {
                    Debug.Log("get tribal info");
                    this.dbm.enemyTribeInfo = new TribalInfoObject(this.result.data["arenaSet"]["tribal"]);
                }
                else
                {
                    this.dbm.enemyTribeInfo = null;
                }
            } else {
                // A success without arenaSet clears only the arena set and leaves enemyTribeInfo
                // as it was; a failed request changes neither.
                this.dbm.arenaSetInfoObject = null;
            }
        }
        
        this.executing = Status.completed;
    }
}
