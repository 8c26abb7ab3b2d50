/*
 * Queues a leaderboard read for the given ranking type and checks each frame until the command
 * reports completed. On failure it shows a connection error dialog and, once that dialog closes,
 * calls DatabaseManager.softRestart.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;

[APItype.RequestingData]
public static class DBCReadLeaderBoardExt
{
    public static IEnumerator getRankingList(this DatabaseManager dbm, int rankingType)
    {
        DBCReadLeaderBoard readLeaderBoard = new DBCReadLeaderBoard(dbm, rankingType);

        dbm.commandQueue.push(readLeaderBoard);
        while (readLeaderBoard.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
        if (!readLeaderBoard.result.isSuccess) {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(dbm.localeString("connection", ResponseType.ErrorType.checkDataFailed.ToString()), string.Empty));
            DatabaseManager.softRestart();
        }
    }
}
