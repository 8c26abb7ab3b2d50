/*
 * Starts an arena revenge match from a DvD log entry, identified by its arena log id. On success
 * it stores the returned arena set in Revenge mode, together with the enemy tribe nested inside
 * it. The extension method queues the command, checks each frame until it completes, shows the
 * error message on failure, and then passes the success flag to the callback.
 */
using LitJson;
using System.Collections;

[APItype.RequestingData]
public static class DBCrevengeArenaExt
{
    public static IEnumerator revengeArena(this DatabaseManager dbm, DvDlogSummaryInfoObject dvdlogSummyInfo, System.Action<bool> isSuccess)
    {
        DBCrevengeArena revengeArena = new DBCrevengeArena(dbm, dvdlogSummyInfo);
        dbm.commandQueue.push(revengeArena);
        while (revengeArena.executing != DBCommandBase.Status.completed) {
            yield return null;
        }

        if (!revengeArena.result.isSuccess) {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(revengeArena.getErrorMessage(), string.Empty));
        }

        isSuccess.Invoke(revengeArena.result.isSuccess);
    }
}

public class DBCrevengeArena : DBCommandBase
{
    public DBCrevengeArena(DatabaseManager dbm, DvDlogSummaryInfoObject dvdlogSummyInfo)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "PvpAction/revengeArena";
        this.apiDebugCode = "PARA";
        this.data["arenaLogId"] = dvdlogSummyInfo.dvdID;
    }

    public override IEnumerator execute()
    {
        this.executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
        if (this.result.isSuccess) {
            if (this.result.data.Contains("arenaSet")) {
                this.dbm.arenaSetInfoObject = new ArenaSetInfoObject(this.result.data["arenaSet"]);
                this.dbm.arenaSetInfoObject.arenaMode = ArenaModeSet.Revenge;                
                // Here the tribe is read from inside arenaSet, not from the top level of the reply
                // as in the PvP revenge command.
                if(this.result.data["arenaSet"].Contains("tribal"))
                {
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
