/*
 * Starts an evolution building producing its item, paid for with the given resource type. The
 * extension queues the command and waits until it completes; no response data is read. profitType
 * travels under the evoItemId key.
 */
using System.Collections;

using LitJson;

[APItype.InformServerWithACK]
public static class DBCproduceEvoItemExt
{
    public static IEnumerator produceEvoItem(this DatabaseManager dbm, int profitType, int resourceType)
    {
        DBCproduceEvoItem produceEvoItem = new DBCproduceEvoItem(dbm, profitType, resourceType);
        dbm.commandQueue.push(produceEvoItem);

        while (produceEvoItem.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【建築物(進化)-生產贅物】
/// API： produceEvoItem
/// </summary>
public class DBCproduceEvoItem : DBCommandBase
{
    public DBCproduceEvoItem(DatabaseManager dbm, int profitType, int resourceType)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/produceEvoItem";
        apiDebugCode = "TPEI";

        data["evoItemId"] = profitType;
        data["resourceType"] = resourceType;
    }

}
