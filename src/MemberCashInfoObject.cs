/*
 * Pairs an item id string with a count, filled from arguments or from the "itemId" and "num" JSON
 * keys, with an empty string and -1 as fallbacks.
 */
using System;
using LitJson;

[Serializable]
public class MemberCashInfoObject
{
	public string itemId;
	public int num;

	public MemberCashInfoObject()
	{
	}

	public MemberCashInfoObject(string itemId, int num)
	{
		init(itemId, num);
	}

	public MemberCashInfoObject(JsonData json)
	{
		init(JsonToValue.String(json, "itemId", string.Empty), JsonToValue.Int(json, "num", -1));
	}

	private void init(string itemId, int num)
	{
		this.itemId = itemId;
		this.num = num;
	}
}
