/*
 * Spends soul gems to finish an evolution building's item production. The extension queues the
 * command and waits until it completes, without returning anything. profitType is sent as
 * evoItemId, the same key harvestEvoItem and produceEvoItem use.
 */
using System.Collections;

using LitJson;

[APItype.InformServerWithACK]
public static class DBCspeedUpHarvestEvoItemExt
{
    public static IEnumerator speedUpHarvestEvoItem(this DatabaseManager dbm, int profitType, int soulGem)
    {
        DBCspeedUpHarvestEvoItem speedUpHarvestEvoItem = new DBCspeedUpHarvestEvoItem(dbm, profitType, soulGem);
        dbm.commandQueue.push(speedUpHarvestEvoItem);

        while (speedUpHarvestEvoItem.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【建築物(進化)-生產贅物加速】
/// API： speedUpHarvestEvoItem
/// </summary>
public class DBCspeedUpHarvestEvoItem : DBCommandBase
{
    public DBCspeedUpHarvestEvoItem(DatabaseManager dbm, int profitType, int soulGem)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/speedUpHarvestEvoItem";
        apiDebugCode = "SHEI";

        data["evoItemId"] = profitType;
        data["soulGem"] = soulGem;
    }

}
