/*
 * Loads the guild leaderboard. readBandLeaderBoard queues the command, waits for it, and shows the
 * error text in a dialog when the result has a message. Execute passes the reply's
 * "bandLeaderboard" to dbm.setLeaderBoardGuildList.
 */
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadBandLeaderBoardExt
{
	public static System.Collections.IEnumerator readBandLeaderBoard(this DatabaseManager dbm)
    {
        // 랭킹 정보
        var readBandLeaderBoard = new DBCreadBandLeaderBoard(dbm);
        dbm.commandQueue.push(readBandLeaderBoard);
        while (readBandLeaderBoard.executing != DBCommandBase.Status.completed)
            yield return null;

        if(!string.IsNullOrEmpty(readBandLeaderBoard.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(readBandLeaderBoard.getErrorMessage()));
        }
    }
}

public class DBCreadBandLeaderBoard : DBCommandBase {
    public bool isSuccess;

    public DBCreadBandLeaderBoard(DatabaseManager dbm)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/readBandLeaderboard";
        apiDebugCode = "RBLB";
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        // The setter runs only when the request succeeded and the key is present. In every other
        // case nothing is changed here.
        if (result.isSuccess && result.data.Keys.Contains("bandLeaderboard"))
            dbm.setLeaderBoardGuildList(result.data["bandLeaderboard"]);

        executing = Status.completed;
    }
}
