/*
 * Sends a band id to the server and reports whether it was accepted. The extension waits for the
 * queued command and shows the text from getErrorMessage when a message came back. It then calls
 * back with isAdd, which execute copies from the reply's success flag.
 */
using System.Collections;
using LitJson;
using System;

public static class DBCaddBandExt
{
    public static IEnumerator addBand(this DatabaseManager dbm, int bandId, Action<bool> result)
    {
        DBCaddBand addBand = new DBCaddBand(dbm, bandId);
        dbm.commandQueue.push(addBand);
        while (addBand.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(addBand.result.message))
        {
            yield return dbm.StartCoroutine(
              SystemDialog.confirmDialog(addBand.getErrorMessage(), string.Empty));
        }
        result(addBand.isAdd);
    }
}

public class DBCaddBand : DBCommandBase
{
    /// <summary>
    /// Set only inside execute, so read it only after the status reaches completed.
    /// </summary>
    public bool isAdd;
    public DBCaddBand(DatabaseManager dbm, int bandId) : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "BandAction/addBand";
        this.apiDebugCode = "CBDN";
        this.data["bandId"] = bandId;
    }

    public override IEnumerator execute()
    {
        this.executing = DBCommandBase.Status.executing;

        yield return dbm.StartCoroutine(this.send());
        isAdd = this.result.isSuccess;

        this.executing = DBCommandBase.Status.completed;
    }
}
