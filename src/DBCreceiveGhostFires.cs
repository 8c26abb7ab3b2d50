/*
 * Tells the server that the ghost fires were collected and waits until the queued command
 * completes. No reply data is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCreceiveGhostFiresExt
{
    /// <summary>
    /// This is a plain static method rather than an extension, so it is called as
    /// DBCreceiveGhostFiresExt.receiveGhostFires(dbm).
    /// </summary>
    public static IEnumerator receiveGhostFires(DatabaseManager dbm)
    {
        DBCreceiveGhostFires cmd = new DBCreceiveGhostFires(dbm);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【收集鬼火】 API: receiveGhostFires. The ghost fires left by raids were collected.
/// </summary>
public class DBCreceiveGhostFires : DBCommandBase
{
    public DBCreceiveGhostFires(DatabaseManager dbm) : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/receiveGhostFires";
        apiDebugCode = "TRGF";
    }
}
