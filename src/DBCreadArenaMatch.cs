/*
 * Loads an arena opponent from the server and caches it on the database manager. On success,
 * execute builds the enemy tribe and the arena set from the reply's arenaSet node. The extension
 * waits for completion and shows the error text if the call failed, without retrying.
 */
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCreadArenaMatchExt
{
  public static IEnumerator readArenaMatch(this DatabaseManager dbm)
  {
    DBCreadArenaMatch readArenaMatch = new DBCreadArenaMatch(dbm);
    dbm.commandQueue.push(readArenaMatch);
    while (readArenaMatch.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
    if (!readArenaMatch.result.isSuccess)
    {
      yield return dbm.StartCoroutine(SystemDialog.confirmDialog(readArenaMatch.getErrorMessage(), string.Empty));
    }
  }
}

public class DBCreadArenaMatch : DBCommandBase
{
  public DBCreadArenaMatch(DatabaseManager dbm) : base(dbm)
  {
    this.priority = 101;
    this.targetAPI = "PvpAction/readArenaMatch";
    this.apiDebugCode = "RAM";
  }

  public override IEnumerator execute()
  {
    this.executing = DBCommandBase.Status.executing;

    yield return dbm.StartCoroutine(this.send());

    if (this.result.isSuccess)
    {
      dbm.enemyTribeInfo = new TribalInfoObject(this.result.data["arenaSet"]["tribal"]);
      dbm.arenaSetInfoObject = new ArenaSetInfoObject(this.result.data["arenaSet"]);
      // This must follow the constructor call above, which replaces the object, or the mode would
      // be set on the old instance.
      dbm.arenaSetInfoObject.arenaMode = ArenaModeSet.Rank;
    }

    this.executing = DBCommandBase.Status.completed;
  }
}
