/*
 * Queues a request listing friend ids and returns after one frame without waiting for a reply. The
 * extension is marked obsolete, so callers get a compiler warning.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCaskCloverExt
{
  [System.Obsolete]
  public static IEnumerator askClover(this DatabaseManager dbm, long[] friendIDs)
  {
    DBCaskClover askClover = new DBCaskClover(dbm, friendIDs);
    dbm.commandQueue.push(askClover);
    yield return null;
  }
}

public class DBCaskClover : DBCommandBase
{
  public DBCaskClover(DatabaseManager dbm, long[] friendIDs) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/askClover";
    this.apiDebugCode = "FACL";
    // Each id is appended to a JSON array in the given order.
    this.data["friendIds"] = new JsonData();
    for (int i = 0; i < friendIDs.Length; i++)
    {
      this.data["friendIds"].Add(friendIDs[i]);
    }
  }
}
