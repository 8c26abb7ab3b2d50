/*
 * Reports claimed soul crystals as a single harvestSp value. The extension queues the command and
 * yields one frame without waiting, so the outcome is never returned to the caller.
 */
using System.Collections;

using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCharvestSpExt
{
    public static IEnumerator harvestSummonPoint(this DatabaseManager dbm, int profit)
    {
        DBCharvestSp harvestSp = new DBCharvestSp(dbm, profit);
        dbm.commandQueue.push(harvestSp);
        yield return null;
    }
}

/// <summary>
/// 【領取靈魂水晶】
/// API： harvestSp
/// </summary>
public class DBCharvestSp : DBCommandBase
{
    public DBCharvestSp(DatabaseManager dbm, int profit)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/harvestSp";
        apiDebugCode = "THVS";

        data["harvestSp"] = profit;
    }
}
