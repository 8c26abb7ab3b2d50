using System.Collections;

[APItype.RequestingData]
public static class DBCendPvEExt
{
	/// <summary>
	/// Tells the server how a story stage's fight ended: the stage, the result (1 won, 2 lost) and the
	/// stars, -1 for a loss. A refusal is shown and the game reads the tribe again.
	/// </summary>
	public static IEnumerator endPvE(this DatabaseManager dbm, string stage, int result, int starLevel)
	{
		DBCendPvE endPvE = new DBCendPvE(dbm, stage, result, starLevel);
		dbm.commandQueue.push(endPvE);
		while (endPvE.executing != DBCommandBase.Status.completed) {
			yield return null;
		}
		if (!endPvE.result.isSuccess) {
			yield return dbm.StartCoroutine(SystemDialog.confirmDialog(endPvE.getErrorMessage(), string.Empty));
			DatabaseManager.softRestart();
		}
	}
}

public class DBCendPvE : DBCommandBase
{
	public DBCendPvE(DatabaseManager dbm, string stage, int result, int starLevel) : base(dbm)
	{
		this.priority = 101;
		this.targetAPI = "PvpAction/endPvE";
		this.apiDebugCode = "PEND";
		this.data["pvpId"] = dbm.pvpSetInfoObject.id;
		this.data["stage"] = stage;
		this.data["result"] = result;
		this.data["starLevel"] = starLevel;
	}
}
