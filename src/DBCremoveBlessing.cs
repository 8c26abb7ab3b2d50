/*
 * Sends the server the id of a blessing to remove and waits until the queued command completes. No
 * reply data is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCremoveBlessingExt
{
    public static IEnumerator removeBlessing(this DatabaseManager dbm, DatabaseManager.BlessingID blessingID)
    {
        DBCremoveBlessing cmd = new DBCremoveBlessing(dbm, blessingID);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【移除祝福】 API: removeBlessing. An expired blessing of the totem is removed.
/// </summary>
public class DBCremoveBlessing : DBCommandBase
{
    public DBCremoveBlessing(DatabaseManager dbm, DatabaseManager.BlessingID blessingID) : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/removeBlessing";
        apiDebugCode = "TRMB";
        // The BlessingID enum goes out as its integer value, so renumbering the enum changes which
        // blessing the server removes.
        data["blessingId"] = (int)blessingID;
    }
}
