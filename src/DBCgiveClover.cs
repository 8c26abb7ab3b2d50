/*
 * Sends a list of friend ids to the server and polls once per frame until the queued command is
 * completed. Nothing about the outcome is returned.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCgiveCloverExt
{
  public static IEnumerator giveClover(this DatabaseManager dbm, long[] friendIDs)
  {
    DBCgiveClover giveClover = new DBCgiveClover(dbm, friendIDs);
    dbm.commandQueue.push(giveClover);
    while (giveClover.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCgiveClover : DBCommandBase
{
  public DBCgiveClover(DatabaseManager dbm, long[] friendIDs) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/giveClover";
    this.apiDebugCode = "FGCL";
    // Starts an empty JSON array that the loop fills in order.
    this.data["friendIds"] = new JsonData();
    for (int i = 0; i < friendIDs.Length; i++)
    {
      this.data["friendIds"].Add(friendIDs[i]);
    }
  }
}
