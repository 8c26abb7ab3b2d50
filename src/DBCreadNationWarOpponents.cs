using System.Collections;
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadNationWarOpponentsExt
{
	/// <summary>
	/// Reads the opponents to attack at a battle point into dbm.nationWarOpponents. opponentIDs are
	/// the member ids shown last at the point (-1 where none). The server's error text is shown
	/// after it completes.
	/// </summary>
	public static IEnumerator readNationWarOpponents(this DatabaseManager dbm, int battlePointID, int[] opponentIDs)
	{
		var readNationWarOpponents = new DBCreadNationWarOpponents(dbm, battlePointID, opponentIDs);
		dbm.commandQueue.push(readNationWarOpponents);
		while (readNationWarOpponents.executing != DBCommandBase.Status.completed)
			yield return null;

		if (!readNationWarOpponents.result.isSuccess)
		{
			yield return dbm.StartCoroutine(SystemDialog.confirmDialog(readNationWarOpponents.getErrorMessage(), string.Empty));
		}
	}
}

public class DBCreadNationWarOpponents : DBCommandBase {
	public DBCreadNationWarOpponents(DatabaseManager dbm, int battlePointID, int[] opponentIDs)
		: base(dbm)
	{
		priority = 100;
		targetAPI = "NationWarAction/readNationWarOpponents";
		apiDebugCode = "RNWO";
		data["battlePointId"] = battlePointID;
		data["opponentIds"] = JsonMapper.ToObject(JsonMapper.ToJson(opponentIDs));
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;

		yield return dbm.StartCoroutine(send());

		// The last opponents are dropped whatever the reply, so a failed read offers none.
		dbm.nationWarOpponents.Clear();
		if (result.isSuccess && result.data != null && result.data.Keys.Contains("opponents"))
		{
			for (int i = 0; i < result.data["opponents"].Count; i++)
				dbm.nationWarOpponents.Add(new NationWarOpponentInfoObject(result.data["opponents"][i]));
		}

		executing = Status.completed;
	}
}
