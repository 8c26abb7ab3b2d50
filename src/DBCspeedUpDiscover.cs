/*
 * Spends soul gems to finish an exploration at once and returns its gifts. speedupExplore queues
 * the command and polls each frame until it completes, then passes resultItem to the callback.
 * execute parses gifts the same way DBCendDiscover does; only the endpoint and the extra soulGem
 * field differ.
 */
using System;
using System.Collections;

using LitJson;

[APItype.RequestingData]
public static class DBCspeedUpDiscoverExt
{
    public static IEnumerator speedupExplore(this DatabaseManager dbm, int discoverId, int dinoId, int soulGem, Action<ItemInfoObject[]> resultItem)
    {
        DBCspeedUpDiscover speedupExplore = new DBCspeedUpDiscover(dbm, discoverId, dinoId, soulGem);
        dbm.commandQueue.push(speedupExplore);

        while (speedupExplore.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }

        resultItem(speedupExplore.resultItem);
    }
}

/// <summary>
/// 【探索加速完成探索】
/// API： speedUpDiscover
/// </summary>
public class DBCspeedUpDiscover : DBCommandBase 
{
    /// <summary>
    /// Null unless the response succeeds and carries a gifts array, so the callback can receive
    /// null.
    /// </summary>
    public ItemInfoObject[] resultItem;

    public DBCspeedUpDiscover(DatabaseManager dbm, int discoverId, int dinoId, int soulGem)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/speedUpDiscover";
        apiDebugCode = "TSDV";
        this.data["discoverId"] = discoverId;
        this.data["dinoId"] = dinoId;
        this.data["soulGem"] = soulGem;
    }

    public override IEnumerator execute()
    {
        executing = Status.executing;

        yield return dbm.StartCoroutine(send());

        if (result.isSuccess)
        {
            if (result.data.Contains("gifts"))
            {
                // Sized from the gifts count. Each entry takes its type and amount, with -1 for a
                // missing key.
                resultItem = new ItemInfoObject[result.data["gifts"].Count];

                for (int i = 0; i < resultItem.Length; i++)
                {
                    resultItem[i] = new ItemInfoObject(
                        LitJson.JsonToValue.Int(
                            result.data["gifts"][i], "type", -1),
                        LitJson.JsonToValue.Int(
                            result.data["gifts"][i], "amount", -1),
                        1f);
                }
            }
        }



        executing = Status.completed;
    }
}
