using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadNationWarLeaderBoardExt
{
	/// <summary>
	/// Reads the player ranking of the nation war for every nation into dbm.nationWarRankingList.
	/// The server's error text is shown after it completes.
	/// </summary>
	public static System.Collections.IEnumerator getNationWarRankingList(this DatabaseManager dbm)
    {
        var readNationWarLeaderBoard = new DBCreadNationWarLeaderBoard(dbm);
        dbm.commandQueue.push(readNationWarLeaderBoard);
        while (readNationWarLeaderBoard.executing != DBCommandBase.Status.completed)
            yield return null;

        if(!string.IsNullOrEmpty(readNationWarLeaderBoard.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(readNationWarLeaderBoard.getErrorMessage()));
        }
    }
}

public class DBCreadNationWarLeaderBoard : DBCommandBase {
    public DBCreadNationWarLeaderBoard(DatabaseManager dbm)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "NationWarAction/readNationWarLeaderboard";
        apiDebugCode = "RNWL";
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;

        yield return dbm.StartCoroutine(send());

        // "leaderboards" holds one array of ranking rows per nation, in nation id order. Each
        // nation's list is replaced; a nation missing from the reply keeps its last list.
        if (result.isSuccess && result.data != null && result.data.Keys.Contains("leaderboards"))
        {
            JsonData boards = result.data["leaderboards"];
            for (int nation = 0; nation < boards.Count && nation < dbm.nationWarRankingList.Length; nation++)
            {
                dbm.nationWarRankingList[nation].Clear();
                for (int i = 0; i < boards[nation].Count; i++)
                    dbm.nationWarRankingList[nation].Add(new RankingInfoObject(boards[nation][i]));
            }
        }

        executing = Status.completed;
    }
}
