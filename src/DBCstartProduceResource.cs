/*
 * Starts producing a resource by assigning one person to a production slot. The extension queues
 * the command and waits until it completes, but returns nothing. DBCharvestProduceResource later
 * collects the output for the same produceId.
 */
using System.Collections;

using LitJson;

[APItype.InformServerWithACK]
public static class DBCstartProduceResourceExt
{
    public static IEnumerator startProduceResource(this DatabaseManager dbm, int produceId, int peopleId, int resourceType)
    {
        DBCstartProduceResource startProduceResource = new DBCstartProduceResource(dbm, produceId, peopleId, resourceType);
        dbm.commandQueue.push(startProduceResource);

        while (startProduceResource.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【開始生產資源】
/// API： startProduceResource
/// </summary>
public class DBCstartProduceResource : DBCommandBase
{
    public DBCstartProduceResource(DatabaseManager dbm, int produceId, int peopleId, int resourceType)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/startProduceResource";
        apiDebugCode = "TSPR";

        data["produceId"] = produceId;
        data["peopleId"] = peopleId;
        data["resourceType"] = resourceType;
    }

}
