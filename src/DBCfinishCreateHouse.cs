/*
 * Tells the server that a house's construction has finished, sending only its id. The extension
 * queues the command and yields a single frame without waiting for completion, so callers get
 * nothing back.
 */
using System.Collections;

using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCfinishCreateHouseExt
{
    public static IEnumerator finishCreateHosue(this DatabaseManager dbm, Tower tower)
    {
        DBCfinishCreateHosue finishCreateHosue = new DBCfinishCreateHosue(dbm, tower);
        dbm.commandQueue.push(finishCreateHosue);
        yield return null;
    }
}

/// <summary>
/// 【完成建造家屋】
/// API： finishCreateHouse
/// </summary>
public class DBCfinishCreateHosue : DBCommandBase
{
    public DBCfinishCreateHosue(DatabaseManager dbm, Tower tower): base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/finishCreateHouse";
        apiDebugCode = "TFCH";

        data["house"] = new JsonData();
        data["house"]["id"] = tower.id;
    }
}
