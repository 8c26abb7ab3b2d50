using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCreadStaticDataExt
{
	/// <summary>Reads the game's settings (all of them, or one kind) and hands each part to its reader.</summary>
	public static IEnumerator readStaticData(this DatabaseManager dbm, DBCommandBase.API api)
	{
		DBCreadStaticData cmd = new DBCreadStaticData(dbm, api);
		dbm.commandQueue.push(cmd);
		while (cmd.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

/// <summary>
/// 【讀取靜態資料】
/// API： readStaticData
/// </summary>
public class DBCreadStaticData : DBCommandBase
{
	public DBCreadStaticData(DatabaseManager dbm, API api) : base(dbm)
	{
		priority = 200;
		targetAPI = "StaticAction/readStaticData";
		apiDebugCode = "SRSD";

		data["api"] = api.ToString();
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());
		if (result.isSuccess)
		{
			dbm.setStaticData(result.data);
		}
		executing = Status.completed;
	}
}
