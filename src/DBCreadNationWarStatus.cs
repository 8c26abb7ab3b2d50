using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadNationWarStatusExt
{
	/// <summary>
	/// Reads the nation war scores of every station and the player's own war record into
	/// dbm.nationWarStatus. The server's error text is shown after it completes.
	/// </summary>
	public static System.Collections.IEnumerator readNationWarStatus(this DatabaseManager dbm)
    {
        var readNationWarStatus = new DBCreadNationWarStatus(dbm);
        dbm.commandQueue.push(readNationWarStatus);
        while (readNationWarStatus.executing != DBCommandBase.Status.completed)
            yield return null;

        if(!string.IsNullOrEmpty(readNationWarStatus.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(readNationWarStatus.getErrorMessage()));
        }
    }
}

public class DBCreadNationWarStatus : DBCommandBase {
    public DBCreadNationWarStatus(DatabaseManager dbm)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "NationWarAction/readNationWarStatus";
        apiDebugCode = "RNWS";
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;

        yield return dbm.StartCoroutine(send());

        // The status is replaced only by a successful reply with "nationWarStatus"; otherwise the
        // last one read stays.
        if (result.isSuccess && result.data != null && result.data.Keys.Contains("nationWarStatus"))
            dbm.nationWarStatus = new NationWarDymanicInfoObject(result.data["nationWarStatus"]);

        executing = Status.completed;
    }
}
