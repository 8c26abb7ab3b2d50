/*
 * Reports the coins collected from one house. harvestCoin queues the command and waits each frame
 * until it completes, then passes the raw server response to setResult so the caller can check
 * success. The profit amount sent is the value the client passes in.
 */
using System;
using System.Collections;

using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCharvestCoinExt
{
    public static IEnumerator harvestCoin(this DatabaseManager dbm, int houseID, int profit, Action<ResponseType> setResult)
    {
        DBCharvestCoin harvestCoin = new DBCharvestCoin(dbm, houseID, profit);
        dbm.commandQueue.push(harvestCoin);

        while (harvestCoin.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }

        setResult(harvestCoin.result);
    }
}

/// <summary>
/// 【收取金幣】
/// API： harvestCoin
/// </summary>
public class DBCharvestCoin : DBCommandBase 
{
    public DBCharvestCoin(DatabaseManager dbm, int houseID, int profit) : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/harvestCoin";
        apiDebugCode = "THVC";

        data["harvest"] = new JsonData();
        data["harvest"]["houseId"] = houseID;
        data["harvest"]["harvestCoin"] = profit;
    }
}
