/*
 * Holds a cash item's amount, item id and attached gifts, built directly or from JSON. The JSON
 * constructor builds one CashGiftItemInfoObject per element of the optional gifts array, in order,
 * and init adds them to the gifts list.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CashItemInfoObject
{
    public CashItemInfoObject() {
	}
	
	public CashItemInfoObject(float amount, string itemId, CashGiftItemInfoObject[] gifts) {
		init(amount, itemId, gifts);
	}
	
	public CashItemInfoObject(JsonData json) {
		CashGiftItemInfoObject[] gifts;
		// Without a gifts key the item gets an empty array, so init adds nothing.
		if (((IDictionary)json).Contains("gifts")) {
			gifts = new CashGiftItemInfoObject[json["gifts"].Count];
			for (int i = 0; i < json["gifts"].Count; i++) {
				gifts[i] = new CashGiftItemInfoObject(json["gifts"][i]);
			}
		} else {
			gifts = new CashGiftItemInfoObject[0];
		}
		
		init(
			JsonToValue.Float(json, "amount", -1f),
			JsonToValue.String(json, "itemId", string.Empty),
			gifts
		);
	}
	
	private void init(float amount, string itemId, CashGiftItemInfoObject[] gifts) {
		this.amount = amount;
		this.itemId = itemId;
		// AddRange copies the array's elements into the list, which starts empty from its field
		// initializer.
		this.gifts.AddRange(gifts);
	}
	
	public float amount = 0;
	public string itemId;
	public List<CashGiftItemInfoObject> gifts = new List<CashGiftItemInfoObject>();
}
