using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCreadTribalInfoExt
{
	/// <summary>Reads the member's tribe: houses, villagers, dinos and resources.</summary>
	public static IEnumerator readTribalInfo(this DatabaseManager dbm)
	{
		DBCreadTribalInfo cmd = new DBCreadTribalInfo(dbm);
		dbm.commandQueue.push(cmd);
		while (cmd.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

/// <summary>
/// 【讀取部落】
/// API： readTribalInfo
/// </summary>
public class DBCreadTribalInfo : DBCommandBase
{
	public DBCreadTribalInfo(DatabaseManager dbm) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/readTribalInfo";
		apiDebugCode = "TRTI";
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());
		if (result.isSuccess)
		{
			dbm.tribeInfo = new TribalInfoObject(result.data["tribe"]);
			// The tribe's mails and their gifts ("mails", "gifts") wait at the post office.
			dbm.mailbox.update(result.data);
			dbm.setHocLists(result.data);
			if (result.data.Contains("guild"))
			{
				dbm.guildSummary = new GuildSummaryInfoObject(result.data["guild"]);
			}
		}
		executing = Status.completed;
	}
}
