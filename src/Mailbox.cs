using System.Collections.Generic;
using LitJson;

/// <summary>
/// The tribe's mail: the mails by id, the gifts attached to some of them, and the reports of raids
/// on the tribe (kept apart, they bring the ghost fires). newMailArrives is set when a read brings
/// a mail not seen before; justSentSomething when the player has just sent mail.
/// </summary>
public class Mailbox
{
	public enum MailType
	{
		gmMessage = 1,
		gmGift = 2,
		defenceReport = 3,
		helpEvent = 4
	}

	public Dictionary<int, Mail> mails = new Dictionary<int, Mail>();
	public List<Gift> gifts = new List<Gift>();
	public List<Mail> defenceReports = new List<Mail>();
	public bool newMailArrives;
	public bool justSentSomething;

	/// <summary>Takes a read of the mailbox ("mails", "gifts"); mails not seen before raise newMailArrives.</summary>
	public void update(JsonData json)
	{
		if (json == null || !json.IsObject)
			return;
		System.Collections.IDictionary keys = json;
		if (keys.Contains("mails") && json["mails"].IsArray)
		{
			Dictionary<int, Mail> read = new Dictionary<int, Mail>();
			defenceReports.Clear();
			for (int i = 0; i < json["mails"].Count; ++i)
			{
				Mail m = new Mail(json["mails"][i]);
				if (m.type == (int)MailType.defenceReport)
				{
					defenceReports.Add(m);
					continue;
				}
				if (!mails.ContainsKey(m.id))
					newMailArrives = true;
				read[m.id] = m;
			}
			mails = read;
		}
		if (keys.Contains("gifts") && json["gifts"].IsArray)
		{
			gifts.Clear();
			for (int i = 0; i < json["gifts"].Count; ++i)
				gifts.Add(new Gift(json["gifts"][i]));
		}
	}

	/// <summary>Mails without a gift.</summary>
	public int getMailCount()
	{
		int n = 0;
		foreach (int id in mails.Keys)
		{
			if (gifts.FindIndex(x => x.messageID == id) < 0)
				n++;
		}
		return n;
	}

	public int getGiftCount()
	{
		int n = 0;
		foreach (Gift g in gifts)
		{
			if (mails.ContainsKey(g.messageID))
				n++;
		}
		return n;
	}

	public void deleteMail(int id)
	{
		mails.Remove(id);
		gifts.RemoveAll(x => x.messageID == id);
		if (mails.Count == 0)
			newMailArrives = false;
	}

	public void clearDefenceReport()
	{
		defenceReports.Clear();
	}
}
