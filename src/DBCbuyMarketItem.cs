using System.Collections;
using UnityEngine;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCbuyMarketItemExt
{
    /// <summary>
    /// Buys a market slot. On success the slot is marked bought, its price is taken from the tribe
    /// and the item given to it; a failure shows its dialog.
    /// </summary>
    public static IEnumerator buyMarketItem(this DatabaseManager dbm, MarketItemInfoObject item)
    {
        DBCbuyMarketItem cmd = new DBCbuyMarketItem(dbm, item.fieldID);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
        if (cmd.result.isSuccess) {
            item.bought = true;
            new ItemInfoObject(item.resourceType, -item.resourceAmount).addToTribe(dbm.tribeInfo);
            item.item.addToTribe(dbm.tribeInfo);
        } else {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(cmd.getErrorMessage(), string.Empty));
        }
    }
}

public class DBCbuyMarketItem : DBCommandBase
{
    public DBCbuyMarketItem(DatabaseManager dbm, int fieldID)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "MarketAction/buyItem";
        this.apiDebugCode = "BYMI";
        this.data["field"] = fieldID;
    }
}
