/*
 * Builds a gift from given values or from a mail's JSON; either way item is never null and becomes
 * an empty array when nothing is given.
 */
using LitJson;

/// <summary>The items attached to a gift mail (messageID is the mail's id).</summary>
public class Gift
{
	public int messageID;
	public ItemInfoObject[] item;

	public Gift(int messageID, ItemInfoObject[] item)
	{
		this.messageID = messageID;
		this.item = item ?? new ItemInfoObject[0];
	}

	public Gift(JsonData json)
	{
		// A missing key gives messageID -1.
		messageID = JsonToValue.Int(json, "messageId", -1);
		if (json != null && json.IsObject && ((System.Collections.IDictionary)json).Contains("items") && json["items"].IsArray)
		{
			item = new ItemInfoObject[json["items"].Count];
			for (int i = 0; i < item.Length; ++i)
				item[i] = new ItemInfoObject(json["items"][i]);
		}
		else
		{
			item = new ItemInfoObject[0];
		}
	}
}
