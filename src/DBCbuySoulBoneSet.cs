/*
 * Queues a request to buy one more soul-bone set and suspends the caller's coroutine until the
 * command completes. The request carries no data beyond what DBCommandBase.send adds, and the
 * inherited execute posts it without reading the reply.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCbuySoulBoneSetExt
{
  /// <summary>Buys one more soul-bone set. Waits for the reply.</summary>
  public static IEnumerator buySoulBoneSet(this DatabaseManager dbm)
  {
    DBCbuySoulBoneSet buySoulBoneSetCommand = new DBCbuySoulBoneSet(dbm);
    dbm.commandQueue.push(buySoulBoneSetCommand);
    while (buySoulBoneSetCommand.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCbuySoulBoneSet : DBCommandBase
{
  public DBCbuySoulBoneSet(DatabaseManager dbm) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "SoulBoneAction/buySoulBoneSet";
    this.apiDebugCode = "SBBS";

  }
}
