/*
 * Reloads one dino from the server into the tribe's dino list. Execute parses the reply's dino and
 * either replaces the entry with the same id or appends it when none matches. The helper has no
 * this parameter, so it is called on the static class.
 */
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCreadDinoInfoExt
{
	/// <summary>Reads one of the tribe's dinos again; the tribe's entry for it is replaced.</summary>
	public static IEnumerator readDinoInfo(DatabaseManager dbm, int dinoId)
	{
		DBCreadDinoInfo cmd = new DBCreadDinoInfo(dbm, dinoId);
		dbm.commandQueue.push(cmd);
		while (cmd.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

/// <summary>
/// 【讀取恐龍】
/// API： readDinoInfo
/// </summary>
public class DBCreadDinoInfo : DBCommandBase
{
	public DBCreadDinoInfo(DatabaseManager dbm, int dinoId) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/readDinoInfo";
		apiDebugCode = "DRDI";

		data["dinoId"] = dinoId;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());
		if (result.isSuccess)
		{
			DinoDynamicInfoObject dino = new DinoDynamicInfoObject(result.data["dino"]);
			// The entry is matched by the id in the reply, not by the requested dinoId; an index
			// of -1 means the tribe does not hold that dino yet.
			int i = dbm.tribeInfo.dinos.FindIndex(x => x.id == dino.id);
			if (i >= 0)
			{
				dbm.tribeInfo.dinos[i] = dino;
			}
			else
			{
				dbm.tribeInfo.dinos.Add(dino);
			}
		}
		executing = Status.completed;
	}
}
