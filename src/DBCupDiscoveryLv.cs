/*
 * Raises the level of one exploration site. The extension waits until the command completes but
 * returns nothing. execute only sends the request and sets the completed status, ignoring the
 * response body.
 */
using System.Collections;

using LitJson;

[APItype.RequestingData]
public static class DBCupDiscoveryLvExt
{
    public static IEnumerator upDiscoveryLv(this DatabaseManager dbm, int discoverId)
    {
        DBCupDiscoveryLv upDiscoveryLv = new DBCupDiscoveryLv(dbm, discoverId);
        dbm.commandQueue.push(upDiscoveryLv);

        while (upDiscoveryLv.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【探索度升級】
/// API： upDiscoveryLv
/// </summary>
public class DBCupDiscoveryLv : DBCommandBase
{
    public DBCupDiscoveryLv(DatabaseManager dbm, int discoverId)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/upDiscoveryLv";
        apiDebugCode = "TUDV";

        data["discoverId"] = discoverId;
    }

    public override IEnumerator execute()
    {
        executing = Status.executing;

        yield return dbm.StartCoroutine(send());



        executing = Status.completed;
    }
}
