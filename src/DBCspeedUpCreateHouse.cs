/*
 * Pays soul gems to finish a house's construction at once. Only the house id and the gem amount
 * are sent. The extension waits until the command completes and changes no local tower state.
 */
using System.Collections;

using LitJson;

[APItype.InformServerWithACK]
public static class DBCspeedUpCreateHouseExt
{
    public static IEnumerator speedUpCreateHouse(this DatabaseManager dbm, Tower tower, int soulGem)
    {
        DBCspeedUpCreateHouse speedUpCreateHouse = new DBCspeedUpCreateHouse(dbm, tower, soulGem);
        dbm.commandQueue.push(speedUpCreateHouse);

        while (speedUpCreateHouse.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【建家屋加速完成】
/// API： speedUpCreateHouse
/// </summary>
public class DBCspeedUpCreateHouse : DBCommandBase
{
    public DBCspeedUpCreateHouse(DatabaseManager dbm, Tower tower, int soulGem) : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/speedUpCreateHouse";
        apiDebugCode = "TSCH";

        data["house"] = new JsonData();
        data["house"]["id"] = tower.id;
        data["soulGem"] = soulGem;
    }

}
