/*
 * Asks the server whether a guild name may be used. checkBandName queues the command and waits for
 * completion. When the result has a message, it shows the error text in a dialog. After that
 * dialog coroutine ends, it reports namePermission through the callback, so the callback fires on
 * failure as well.
 */
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCcheckBandNameExt
{
	public static System.Collections.IEnumerator checkBandName(this DatabaseManager dbm, string bandName, System.Action<bool> result)
    {
        // 중복체크(길드명)
        var checkBandName = new DBCcheckBandName(dbm, bandName);
        dbm.commandQueue.push(checkBandName);
        while (checkBandName.executing != DBCommandBase.Status.completed)
            yield return null;

        if(!string.IsNullOrEmpty(checkBandName.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(checkBandName.getErrorMessage()));
        }

        result.Invoke(checkBandName.namePermission);       
    }
}

public class DBCcheckBandName : DBCommandBase {
    public bool namePermission;

    public DBCcheckBandName(DatabaseManager dbm, string bandName)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/checkBandName";
        apiDebugCode = "CBDN";

        data["name"] = bandName;
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        // A failed request reports false. On success, the reply's "check" value is cast to bool.
        namePermission = result.isSuccess ? (bool)result.data["check"] : false;

        executing = Status.completed;


    }
}
