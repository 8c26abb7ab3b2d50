/*
 * Removes one member from the guild. kickGuildMember queues a DBCdelClansMan with memberId and
 * waits until it completes. If the result carries any message, it shows a confirm dialog with a
 * fixed localized text and then yields one more frame.
 */
using UnityEngine;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCdelClansManExt
{
	public static System.Collections.IEnumerator kickGuildMember(this DatabaseManager dbm, int memberID)
    {
        // 길드에서 퇴출
        var kickGuildMember = new DBCdelClansMan(dbm, memberID);
        dbm.commandQueue.push(kickGuildMember);
        while (kickGuildMember.executing != DBCommandBase.Status.completed)
            yield return null;

        if (!string.IsNullOrEmpty(kickGuildMember.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(dbm.localeString("dialogs", "altarDevote", "onAccounting")));
        }

        yield return null;
    }
}

public class DBCdelClansMan : DBCommandBase {
    public DBCdelClansMan(DatabaseManager dbm, int memberID)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/delClansMan";
        apiDebugCode = "GADM";

        data["memberId"] = memberID;
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        // The reply body is not read. Only the completed status matters to the caller.
        if (result.isSuccess)
        {
        }

        executing = Status.completed;
    }
}
