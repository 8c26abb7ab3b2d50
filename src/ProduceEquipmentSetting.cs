/*
 * Links a produce id to an item id read from JSON, using -1 for either missing key.
 */
using UnityEngine;
using LitJson;

public class ProduceEquipmentSetting {
	public int produceId;
	public int itemId;
	/// <summary>
	/// 生產物品
	/// </summary>
	/// <param name="json">Json.</param>
	public ProduceEquipmentSetting(JsonData json) {
		init(JsonToValue.Int(json, "produceId", -1), JsonToValue.Int(json, "itemId", -1));
	}
	void init(int produceId, int itemId) {
		this.produceId = produceId;
		this.itemId = itemId;
	}
}
