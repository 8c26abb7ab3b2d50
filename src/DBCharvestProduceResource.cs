/*
 * Collects a finished resource production and reports its stamina cost, its yield and any bonus
 * equipment. harvestProduceResource queues the command and waits until it completes, then calls
 * its three callbacks in a fixed order: stamina cost, resource item, equipment. execute fills the
 * public fields from the response only on success.
 */
using System;
using System.Collections;

using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCharvestProduceResourceExt
{
    public static IEnumerator harvestProduceResource(this DatabaseManager dbm, int produceId, Action<int> staminaCost, Action<ItemInfoObject> resultItem, Action<ItemInfoObject> produceEquipment)
    {
        DBCharvestProduceResource harvestProduceResource = new DBCharvestProduceResource(dbm, produceId);
        dbm.commandQueue.push(harvestProduceResource);

        while (harvestProduceResource.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }

        staminaCost(harvestProduceResource.staminaCost);
        resultItem(harvestProduceResource.resultItem);
        produceEquipment(harvestProduceResource.produceEquipment);
    }
}

/// <summary>
/// 【收取生產資源】
/// API： harvestProduceResource
/// </summary>
public class DBCharvestProduceResource : DBCommandBase
{
    /// <summary>
    /// Null until a successful response is parsed; a missing resourceType or resourceAmount becomes
    /// -1 inside the item.
    /// </summary>
    public ItemInfoObject resultItem;

	public ItemInfoObject produceEquipment;

    /// <summary>
    /// Stays 0 when the request fails, and becomes -1 when a successful response lacks staminaCost.
    /// </summary>
    public int staminaCost;

    public DBCharvestProduceResource(DatabaseManager dbm, int produceId)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/harvestProduceResource";
        apiDebugCode = "THPR";

        data["produceId"] = produceId;
    }

    public override IEnumerator execute()
    {
        executing = Status.executing;
        yield return dbm.StartCoroutine(send());

        if (result.isSuccess)
        {
			// Cleared first so that equipment is reported only when this response includes
			// produceEquipment.
			produceEquipment = null;

            staminaCost = LitJson.JsonToValue.Int(result.data, "staminaCost", -1);
            resultItem = new ItemInfoObject(
                LitJson.JsonToValue.Int(result.data, "resourceType", -1),
                LitJson.JsonToValue.Int(result.data, "resourceAmount", -1),
                1f);

			// 指定否發放裝備
			if (result.data.Contains("produceEquipment") == true)
			{
				// The nested object is read by itemId, not by type as the gift entries are.
				produceEquipment = new ItemInfoObject(
					LitJson.JsonToValue.Int(result.data["produceEquipment"], "itemId", -1),
					LitJson.JsonToValue.Int(result.data["produceEquipment"], "amount", -1),
					1f);
			}
        }

        executing = Status.completed;
    }
}
