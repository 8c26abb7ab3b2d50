/*
 * Collects the item an evolution building has produced. The extension queues the request and waits
 * until it completes, but returns nothing. The profitType argument is sent under the evoItemId
 * key.
 */
using System.Collections;

using LitJson;

[APItype.InformServerWithACK]
public static class DBCharvestEvoItemExt
{
    public static IEnumerator harvestEvoItem(this DatabaseManager dbm, int profitType)
    {
        DBCharvestEvoItem harvestEvoItem = new DBCharvestEvoItem(dbm, profitType);
        dbm.commandQueue.push(harvestEvoItem);

        while (harvestEvoItem.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【建築物(進化)-收取贅物】
/// API： harvestEvoItem
/// </summary>
public class DBCharvestEvoItem : DBCommandBase
{
    public DBCharvestEvoItem(DatabaseManager dbm, int profitType) : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/harvestEvoItem";
        apiDebugCode = "THEI";

        data["evoItemId"] = profitType;
    }

}
