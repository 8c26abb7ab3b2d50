/*
 * Asks the server to record an altar devotion for a dino and refreshes the cached altar records
 * from the reply. The extension queues the command and waits frame by frame for it to complete. It
 * shows a dialog if any message came back, then passes the success flag to the callback.
 */
using System.Collections;
using LitJson;
using System;

public static class DBCaddAltarDevoteExt
{
    public static IEnumerator addAltarDevote(this DatabaseManager dbm, int sn, int dinoId, Action<bool> result)
    {
        DBCaddAltarDevote addAltarDevote = new DBCaddAltarDevote(dbm, sn, dinoId);
        dbm.commandQueue.push(addAltarDevote);
        while (addAltarDevote.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }

        // Any non-empty message brings up the same fixed localized notice, whatever the message
        // says and even if the call succeeded.
        if (!string.IsNullOrEmpty(addAltarDevote.result.message))
        {
            yield return dbm.StartCoroutine(
          SystemDialog.confirmDialog(dbm.localeString("dialog", "altarDevoteMax", "description"), string.Empty));
        }

        result(addAltarDevote.result.isSuccess);
    }
}

public class DBCaddAltarDevote : DBCommandBase
{
    public DBCaddAltarDevote(DatabaseManager dbm, int sn, int dinoId) : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "BandAction/addAltarDevote";
        this.apiDebugCode = "AADV";

        this.data["sn"] = sn;
        this.data["dinoId"] = dinoId;
    }

    public override IEnumerator execute()
    {
        this.executing = DBCommandBase.Status.executing;

        yield return dbm.StartCoroutine(this.send());
        if (this.result.isSuccess)
        {
            // Only a successful reply replaces the list; on failure the previous records stay
            // cached.
            dbm.guildAltarCurRecordList = new GuildDynamicAltarDevoteRecordList(this.result.data);
        }
        this.executing = DBCommandBase.Status.completed;
    }
}
