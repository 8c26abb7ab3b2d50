/*
 * Spends soul gems to finish a resource production early. The extension waits for completion but
 * passes nothing back. The execute override only sends and marks the command completed, so no
 * gathered resource is read here; DBCharvestProduceResource is the command that parses a harvest.
 */
using System.Collections;

using LitJson;

[APItype.RequestingData]
public static class DBCspeedUpHarvestProduceResourceExt
{
    public static IEnumerator speedUpProduceResource(this DatabaseManager dbm, int produceId, int soulGem)
    {
        DBCspeedUpHarvestProduceResource speedUpProduceResource = new DBCspeedUpHarvestProduceResource(dbm, produceId, soulGem);
        dbm.commandQueue.push(speedUpProduceResource);

        while (speedUpProduceResource.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【生產資源加速完成】
/// API： speedUpHarvestProduceResource
/// </summary>
public class DBCspeedUpHarvestProduceResource : DBCommandBase
{
    public DBCspeedUpHarvestProduceResource(DatabaseManager dbm, int produceId, int soulGem)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/speedUpHarvestProduceResource";
        apiDebugCode = "TSHPR";

        data["produceId"] = produceId;
        data["soulGem"] = soulGem;
    }

    public override IEnumerator execute()
    {
        executing = Status.executing;

        yield return dbm.StartCoroutine(send());


        executing = Status.completed;
    }

}
