/*
 * Reports an arena result and a process log to the server and waits for the queued command to
 * complete. On failure it shows the error text and hard-restarts the game.
 */
using System.Collections;
using LitJson;
using System.Collections.Generic;

[APItype.RequestingData]
public static class DBCendArenaExt
{
  public static IEnumerator endArena(this DatabaseManager dbm, int result, string deBugLog)
  {
    DBCendArena endArena = new DBCendArena(dbm, result, deBugLog);
    dbm.commandQueue.push(endArena);
    while (endArena.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }

    if (!endArena.result.isSuccess)
    {
      yield return dbm.StartCoroutine(SystemDialog.confirmDialog(endArena.getErrorMessage(), string.Empty));
      // Runs only after the dialog coroutine ends, so the error is shown before the restart.
      DatabaseManager.hardRestart();
    }
  }
}

public class DBCendArena : DBCommandBase
{
  public DBCendArena(DatabaseManager dbm, int result, string deBugLog) : base(dbm)
  {
    this.data["result"] = result;
    this.data["processLog"] = deBugLog;
    this.priority = 101;
    this.targetAPI = "PvpAction/endArena";
    this.apiDebugCode = "DEND";
  }
}
