using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCreceiveMailExt
{
    public static IEnumerator receiveMail(this DatabaseManager dbm, int mailID, bool accept)
    {
        DBCreceiveMail cmd = new DBCreceiveMail(dbm, mailID, accept);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【收信】 API: receiveMail. A mail was read: its gift accepted (accept) or the mail deleted.
/// </summary>
public class DBCreceiveMail : DBCommandBase
{
    public DBCreceiveMail(DatabaseManager dbm, int mailID, bool accept) : base(dbm)
    {
        priority = 100;
        targetAPI = "MailAction/receiveMail";
        apiDebugCode = "MRCV";
        data["mailId"] = mailID;
        data["accept"] = accept;
    }
}
