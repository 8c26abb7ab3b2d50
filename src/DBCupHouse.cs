/*
 * Upgrades a house, sending its id and photoID. upHouse queues the command and waits each frame
 * until it completes, then passes the raw response to setResult so the caller can react to success
 * or failure.
 */
using System;
using System.Collections;

using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCupHouseExt
{
    public static IEnumerator upHouse(this DatabaseManager dbm, Tower tower, Action<ResponseType> setResult)
    {
        DBCupHouse upHouse = new DBCupHouse(dbm, tower);
        dbm.commandQueue.push(upHouse);

        while (upHouse.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }

        setResult(upHouse.result);
    }
}

/// <summary>
/// 【家屋升級】
/// API： upHouse
/// </summary>
public class DBCupHouse : DBCommandBase 
{
    public DBCupHouse(DatabaseManager dbm, Tower tower) : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/upHouse";
        apiDebugCode = "TUPH";

        data["house"] = new JsonData();
        data["house"]["id"] = tower.id;
        data["house"]["photoID"] = tower.photoID;
    }

}
