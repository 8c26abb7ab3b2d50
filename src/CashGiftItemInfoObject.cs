/*
 * Holds four integer fields of a gift attached to a cash item, filled directly or from JSON keys
 * of the same names; a missing key gives -1. CashItemInfoObject builds these from its gifts array.
 */
using LitJson;

[System.Serializable]
public class CashGiftItemInfoObject
{
    public CashGiftItemInfoObject() {
	}
	
	public CashGiftItemInfoObject(int type, int original, int offer, int first) {
		init(type, original, offer, first);
	}
	
	public CashGiftItemInfoObject(JsonData json) {
		init(
			JsonToValue.Int(json, "type", -1),
			JsonToValue.Int(json, "original", -1),
			JsonToValue.Int(json, "offer", -1),
			JsonToValue.Int(json, "first", -1)
		);
	}
	
	private void init(int type, int original, int offer, int first) {
		this.type = type;
		this.original = original;
		this.offer = offer;
		this.first = first;
	}
	
	public int type;
	public int original;
	public int offer;
	public int first;
}
