/*
 * Starts an arena match on the server and waits for the queued command to complete. execute only
 * sends the request. Failures are handled in the extension, which shows the error text and then
 * hard-restarts.
 */
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCstartArenaExt
{
  public static IEnumerator startArena(this DatabaseManager dbm)
  {
    DBCstartArena startArena = new DBCstartArena(dbm);
    dbm.commandQueue.push(startArena);
    while (startArena.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
    if (!startArena.result.isSuccess)
    {
      yield return dbm.StartCoroutine(SystemDialog.confirmDialog(startArena.getErrorMessage(), string.Empty));
      // Reached only after the error dialog coroutine finishes.
      DatabaseManager.hardRestart();
    }
  }
}

public class DBCstartArena : DBCommandBase
{
  public DBCstartArena(DatabaseManager dbm) : base(dbm)
  {
    this.priority = 101;
    this.targetAPI = "PvpAction/startArena";
    this.apiDebugCode = "STAR";
  }

  public override IEnumerator execute()
  {
    this.executing = DBCommandBase.Status.executing;

    yield return dbm.StartCoroutine(this.send());

    this.executing = DBCommandBase.Status.completed;
  }
}
