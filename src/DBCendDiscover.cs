/*
 * Ends an exploration run on the server and returns the gifts it granted. endExplore queues a
 * DBCendDiscover and polls once per frame until execute marks it completed, then hands resultItem
 * to the callback. execute sends the request and, on success, turns each gift entry into an
 * ItemInfoObject.
 */
using System;
using System.Collections;

using LitJson;

[APItype.RequestingData]
public static class DBCendDiscoverExt
{
    public static IEnumerator endExplore(this DatabaseManager dbm, int discoverId, int dinoId, Action<ItemInfoObject[]> resultItem)
    {
        DBCendDiscover endExplore = new DBCendDiscover(dbm, discoverId, dinoId);
        dbm.commandQueue.push(endExplore);

        // This loop only ends because execute sets Status.completed whether the request succeeds
        // or fails.
        while (endExplore.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }

        resultItem(endExplore.resultItem);
    }
}

/// <summary>
/// 【結束探索】
/// API： endDiscover
/// </summary>
public class DBCendDiscover : DBCommandBase
{
    /// <summary>
    /// Stays null unless the response succeeds and contains a gifts array.
    /// </summary>
    public ItemInfoObject[] resultItem;

    public DBCendDiscover(DatabaseManager dbm, int discoverId, int dinoId)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/endDiscover";
        apiDebugCode = "TEDC";
        this.data["discoverId"] = discoverId;
        this.data["dinoId"] = dinoId;
    }

    public override IEnumerator execute()
    {
        executing = Status.executing;

        yield return dbm.StartCoroutine(send());

        if (result.isSuccess)
        {
            if (result.data.Contains("gifts"))
            {
                // The array has one slot per gift, so an empty gifts array gives an empty array
                // rather than null.
                resultItem = new ItemInfoObject[result.data["gifts"].Count];

                for (int i = 0; i < resultItem.Length; i++)
                {
                    // A gift that lacks a type or amount key gets -1 for that value.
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
