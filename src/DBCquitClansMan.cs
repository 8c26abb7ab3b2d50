/*
 * Leaves the current guild. quitGuild queues a DBCquitClansMan, which sends no request fields, and
 * waits for it to complete. When the result carries a message, it shows a confirm dialog. Execute
 * only sends and then marks the command completed.
 */
using UnityEngine;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCquitClansManExt
{
	public static System.Collections.IEnumerator quitGuild(this DatabaseManager dbm)
    {
        // 길드에서 탈퇴
        var quitGuild = new DBCquitClansMan(dbm);
        dbm.commandQueue.push(quitGuild);
        while (quitGuild.executing != DBCommandBase.Status.completed)
            yield return null;

        // The dialog uses a fixed localized text, not the server message.
        if (!string.IsNullOrEmpty(quitGuild.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(dbm.localeString("dialogs", "altarDevote", "onAccounting")));
        }
    }
}

public class DBCquitClansMan : DBCommandBase {
    public bool isSuccess;

    public DBCquitClansMan(DatabaseManager dbm)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/quitClansMan";
        apiDebugCode = "GAQM";
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        if (result.isSuccess)
        {
        }

        executing = Status.completed;
    }
}
