/*
 * Asks the server whether a guild short name may be used. checkShortName queues the command and
 * waits for it to complete. When the result has a message, it shows the error text in a confirm
 * dialog. It then passes namePermission to the callback in every case, so callers see false after
 * an error.
 */
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCcheckShortNameExt
{
	public static System.Collections.IEnumerator checkShortName(this DatabaseManager dbm, string shortName, System.Action<bool> result)
    {
        // 중복체크(길드 약칭)
        var checkShortName = new DBCcheckShortName(dbm, shortName);
        dbm.commandQueue.push(checkShortName);
        while (checkShortName.executing != DBCommandBase.Status.completed)
            yield return null;

        if(!string.IsNullOrEmpty(checkShortName.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(checkShortName.getErrorMessage()));
        }

        result.Invoke(checkShortName.namePermission);       
    }
}

public class DBCcheckShortName : DBCommandBase {
    public bool namePermission;

    public DBCcheckShortName(DatabaseManager dbm, string shortName)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/checkShortName";
        apiDebugCode = "CSTN";

        data["shortName"] = shortName;
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        // Failure gives false without reading the reply. Success takes the "check" field of the
        // reply as a bool.
        namePermission = result.isSuccess ? (bool)result.data["check"] : false;

        executing = Status.completed;


    }
}
