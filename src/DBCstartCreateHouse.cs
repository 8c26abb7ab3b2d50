/*
 * Registers a newly placed house and the start of its construction with the server, sending its
 * id, type and profitStartTime. The extension queues the command and yields one frame without
 * waiting, so no response reaches the caller.
 */
using System.Collections;

using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCstartCreateHouseExt
{
    public static IEnumerator startCreateHosue(this DatabaseManager dbm, Tower tower)
    {
        DBCstartCreateHosue startCreateHosue = new DBCstartCreateHosue(dbm, tower);
        dbm.commandQueue.push(startCreateHosue);
        yield return null;
    }
}

/// <summary>
/// 【開始建造家屋】
/// API： startCreateHouse
/// </summary>
public class DBCstartCreateHosue : DBCommandBase
{
    public DBCstartCreateHosue(DatabaseManager dbm, Tower tower) : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/startCreateHouse";
        apiDebugCode = "TSCH";

        data["house"] = new JsonData();
        data["house"]["id"] = tower.id;
        data["house"]["type"] = tower.type;
        data["house"]["profitStartTime"] = tower.profitStartTime;
    }
}
