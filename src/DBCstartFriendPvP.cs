using System.Collections;
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCstartFriendPvPExt
{
    public static IEnumerator startFriendPvP(this DatabaseManager dbm, int dinoID)
    {
        DBCstartFriendPvP startFriendPvP = new DBCstartFriendPvP(dbm, dinoID);
        dbm.commandQueue.push(startFriendPvP);
        while (startFriendPvP.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
        if (!startFriendPvP.result.isSuccess) {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(startFriendPvP.getErrorMessage(), string.Empty));
            DatabaseManager.softRestart();
        }
    }
}

/// <summary>
/// Tells the server that a friend battle is starting with the chosen dino, then updates the current
/// battle set: it records the returned pvp id and empties its win rewards. On failure the extension
/// method shows the error message and then calls DatabaseManager.softRestart.
/// </summary>
public class DBCstartFriendPvP : DBCommandBase
{
    public DBCstartFriendPvP(DatabaseManager dbm, int dinoID)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "PvpAction/startFriendPvp";
        this.apiDebugCode = "PSFP";
        this.data["dinoId"] = dinoID;
    }

    public override IEnumerator execute()
    {
        this.executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
        if (this.result.isSuccess) {
            // dbm.pvpSetInfoObject must already be set, for example by a successful readFriendPvp.
            // The id falls back to -1 when pvpId is missing.
            this.dbm.pvpSetInfoObject.id = LitJson.JsonToValue.Long(this.result.data, "pvpId", -1);
            // Whichever branch runs, the set ends up with an empty, non-null reward list.
            if (this.dbm.pvpSetInfoObject.winRewards == null)
            {
                this.dbm.pvpSetInfoObject.winRewards = new System.Collections.Generic.List<ItemInfoObject>();
            }
            else
            {
                this.dbm.pvpSetInfoObject.winRewards.Clear();
            }
            
        }
        this.executing = Status.completed;
    }
}
