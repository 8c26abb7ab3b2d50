using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCreadGameServerInfoExt
{
	/// <summary>Reads the game server the member plays on; later calls go to its address.</summary>
	public static IEnumerator readGameServerInfo(this DatabaseManager dbm)
	{
		DBCreadGameServerInfo cmd = new DBCreadGameServerInfo(dbm);
		dbm.commandQueue.push(cmd);
		while (cmd.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

/// <summary>
/// 【讀取遊戲伺服器】
/// API： readGameServerInfo
/// </summary>
public class DBCreadGameServerInfo : DBCommandBase
{
	public DBCreadGameServerInfo(DatabaseManager dbm) : base(dbm)
	{
		priority = 200;
		targetAPI = "MemberAction/readGameServerInfo";
		apiDebugCode = "MRGS";

		data["id"] = dbm.id;
	}

	/// <summary>An empty hostUrl keeps the address in use; resourceUrl is where the asset bundles are.</summary>
	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());
		if (result.isSuccess)
		{
			dbm.gameServerInfo = new GameServerInfoObject(result.data["gameServer"]);
			if (!string.IsNullOrEmpty(dbm.gameServerInfo.hostUrl))
			{
				serverURL = dbm.gameServerInfo.hostUrl;
			}
			resourceURL = JsonToValue.String(result.data, "resourceUrl", resourceURL);
		}
		executing = Status.completed;
	}
}
