/*
 * Queues a market read and waits for it to complete. On a successful reply that holds a "market"
 * key, the command passes that array to dbm.setMarketItems. Only after the command reports
 * completed does the waiting coroutine check for failure and show the dialog.
 */
using System.Collections;
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadMarketExt
{
    /// <summary>Reads the market's slots into dbm.marketItems; a failure shows its dialog and keeps the old slots.</summary>
    public static IEnumerator readMarket(this DatabaseManager dbm)
    {
        DBCreadMarket cmd = new DBCreadMarket(dbm);
        dbm.commandQueue.push(cmd);
        // Polls once a frame. execute sets completed after send whether or not it succeeded, so
        // this loop ends either way.
        while (cmd.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
        if (!cmd.result.isSuccess) {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(cmd.getErrorMessage(), string.Empty));
        }
    }
}

public class DBCreadMarket : DBCommandBase
{
    public DBCreadMarket(DatabaseManager dbm)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "MarketAction/readMarket";
        this.apiDebugCode = "RDMK";
    }

    /// <summary>The reply's data["market"] is the array of slots.</summary>
    public override IEnumerator execute()
    {
        this.executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
        // Each check guards the cast and the lookup, so a null, non-object or key-less reply
        // leaves the slots untouched instead of throwing.
        if (this.result.isSuccess && this.result.data != null && this.result.data.IsObject
            && ((IDictionary)this.result.data).Contains("market")) {
            this.dbm.setMarketItems(this.result.data["market"]);
        }
        this.executing = Status.completed;
    }
}
