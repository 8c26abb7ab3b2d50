/*
 * Tells the server the tribe went up one level and waits until the queued command completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCupTribalLvExt
{
    public static IEnumerator upTribalLv(this DatabaseManager dbm)
    {
        DBCupTribalLv cmd = new DBCupTribalLv(dbm);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【部落升級】 API: upTribalLv. The tribe reached the next level.
/// </summary>
public class DBCupTribalLv : DBCommandBase
{
    public DBCupTribalLv(DatabaseManager dbm) : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/upTribalLv";
        apiDebugCode = "TUTL";
        // Sends the level after the current one: at level 4 it sends 5. For that reason
        // dbm.tribeInfo.tribalLevel must not be raised locally before this command is built.
        data["tribalLevel"] = dbm.tribeInfo.tribalLevel + 1;
    }
}
