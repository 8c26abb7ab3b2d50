/*
 * Starts a PvP battle against a fixed defender id through the same start endpoint as a normal
 * battle, sending both ids nested under pvpSet. On success it reads the defender tribe and the
 * battle set from the reply. A failure shows no dialog and triggers no restart.
 */
using System.Collections;

public static class DBStartDummyPvPExt
{
    public static IEnumerator startDummyPvP (this DatabaseManager dbm,int dinoIDm) {
        DBStartDummyPvP readEnemyTribal = new DBStartDummyPvP (dbm,dinoIDm);
        dbm.commandQueue.push(readEnemyTribal);
        while (readEnemyTribal.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
    }  
}

public class DBStartDummyPvP : DBCommandBase 
{
	public DBStartDummyPvP(DatabaseManager dbm,int dinoID) : base(dbm) {
		// Uses the same priority as the normal start-battle command.
		this.priority = 101;
		this.targetAPI = "PvpAction/startPvp";
		this.data["pvpSet"] = new LitJson.JsonData();
		this.data["pvpSet"]["defendId"] = 111;
		this.data["pvpSet"]["dinoId"] = dinoID;
	}


	public override IEnumerator execute () {
		this.executing = Status.executing;
		yield return dbm.StartCoroutine (this.send ());
		if (this.result.isSuccess) {
			// A successful reply must contain both defTribal and pvpSet, because they are read
			// without a Contains check.
			this.dbm.enemyTribeInfo = new TribalInfoObject(this.result.data["defTribal"]);
			this.dbm.enemyTribeInfo = new TribalInfoObject(this.result.data["defTribal"]);
            this.dbm.pvpSetInfoObject = new PvPSetInfoObject(this.result.data["pvpSet"]);
            UnityEngine.Debug.Log("PVPID : " + this.result.data ["pvpSet"].ToString ());
		}
		this.executing = Status.completed;
	}
}
