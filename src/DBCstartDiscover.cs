/*
 * Begins an exploration by sending the discover id, the assigned dino and a resource type. The
 * extension queues the command and waits each frame until it completes. The response is not read;
 * the gifts arrive later through endExplore or speedupExplore.
 */
using System.Collections;

using LitJson;

[APItype.InformServerWithACK]
public static class DBCstartDiscoverExt
{
    public static IEnumerator startExplore(this DatabaseManager dbm, int discoverId, int dinoId, int resourceType)
    {
        DBCstartDiscover startExplore = new DBCstartDiscover(dbm, discoverId, dinoId, resourceType);
        dbm.commandQueue.push(startExplore);

        while (startExplore.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【消耗體力開始探索】
/// API： startDiscover
/// </summary>
public class DBCstartDiscover : DBCommandBase
{
    public DBCstartDiscover(DatabaseManager dbm, int discoverId, int dinoId, int resourceType)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/startDiscover";
        apiDebugCode = "TSDV";
        this.data["discoverId"] = discoverId;
        this.data["dinoId"] = dinoId;
        this.data["resourceType"] = resourceType;
    }
}
