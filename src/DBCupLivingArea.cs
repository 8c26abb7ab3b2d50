/*
 * Tells the server that a house's living area grew, sending the house id and the size. The
 * coroutine only waits for the queued command to complete and reads nothing back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCupLivingAreaExt
{
    public static IEnumerator upLivingArea(this DatabaseManager dbm, int houseID, int livingAreaSize)
    {
        DBCupLivingArea cmd = new DBCupLivingArea(dbm, houseID, livingAreaSize);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【擴充居住區】 API: upLivingArea. A house gets its next living place.
/// </summary>
public class DBCupLivingArea : DBCommandBase
{
    public DBCupLivingArea(DatabaseManager dbm, int houseID, int livingAreaSize) : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/upLivingArea";
        apiDebugCode = "TULA";
        data["houseId"] = houseID;
        // The size is not checked here; whatever the caller passes is sent.
        data["livingAreaSize"] = livingAreaSize;
    }
}
