/*
 * Accepts or rejects one guild join request. agreeGuildCandidate queues a DBCagreeClansMan and
 * yields every frame until the command's execute marks it completed. When the result carries any
 * message, it shows a confirm dialog with a fixed localized text instead of the server message.
 * The command posts memberId and agree and keeps nothing from the reply.
 */
using UnityEngine;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCagreeClansManExt
{
	public static System.Collections.IEnumerator agreeGuildCandidate(this DatabaseManager dbm, int memberID, bool agree)
    {
        // 가입 신청 수락/거절
        var agreeGuildCandidate = new DBCagreeClansMan(dbm, memberID, agree);
        dbm.commandQueue.push(agreeGuildCandidate);
        while (agreeGuildCandidate.executing != DBCommandBase.Status.completed)
            yield return null;

        // Any non-empty message opens the dialog, even one that comes with a successful result.
        if (!string.IsNullOrEmpty(agreeGuildCandidate.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(dbm.localeString("dialogs", "altarDevote", "onAccounting")));
        }

        yield return null;
    }
}

public class DBCagreeClansMan : DBCommandBase {
    public DBCagreeClansMan(DatabaseManager dbm, int memberID, bool agree)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/agreeClansMan";
        apiDebugCode = "GAAC";

        data["memberId"] = memberID;
        data["agree"] = agree;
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
