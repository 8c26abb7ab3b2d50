using LitJson;

/// <summary>One mail in the mailbox: who sent it and when, its title and message, and its kind.</summary>
public class Mail
{
	public enum Type
	{
		gmMessage = 1,
		gmGift = 2,
		defenceReport = 3,
		/// <summary>A friend asks the tribe to send a villager along for an event; message holds the event type.</summary>
		askForAccompanyPerson = 4
	}

	public int id;
	public int type;
	public int senderID;
	public string senderName;
	public string title;
	public string message;
	/// <summary>When it was sent, in ms since 1970.</summary>
	public long createTime;

	public Mail(int id, int type, int senderID, string senderName, string title, string message, long createTime)
	{
		this.id = id;
		this.type = type;
		this.senderID = senderID;
		this.senderName = senderName;
		this.title = title;
		this.message = message;
		this.createTime = createTime;
	}

	public Mail(JsonData json)
		: this(JsonToValue.Int(json, "id", -1), JsonToValue.Int(json, "type", -1), JsonToValue.Int(json, "senderId", -1), JsonToValue.String(json, "senderName", string.Empty),
		       JsonToValue.String(json, "title", string.Empty), JsonToValue.String(json, "message", string.Empty), JsonToValue.Long(json, "createTime", 0))
	{
	}
}
