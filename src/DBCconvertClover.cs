/*
 * Sends message ids with the returnClover flag and waits until the queued command reaches
 * completed. Of the two overloads, the obsolete one takes a single id and the other a batch.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCconvertCloverExt
{
  [System.Obsolete]
  public static IEnumerator convertClover(this DatabaseManager dbm, int messageID, bool returnClover)
  {
    // Wrapping the single id lets both overloads build the same payload; for example, 42 is sent
    // as messageIds [42].
    int[] messageIDs = new int[] { messageID };

    DBCconvertClover convertClover = new DBCconvertClover(dbm, messageIDs, returnClover);
    dbm.commandQueue.push(convertClover);
    while (convertClover.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }

  public static IEnumerator convertClover(this DatabaseManager dbm, int[] messageIDs, bool returnClover)
  {
    DBCconvertClover convertClover = new DBCconvertClover(dbm, messageIDs, returnClover);
    dbm.commandQueue.push(convertClover);
    while (convertClover.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCconvertClover : DBCommandBase
{
  public DBCconvertClover(DatabaseManager dbm, int[] messageIDs, bool returnClover) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/convertClover";
    this.apiDebugCode = "FCCL";
    // Ids are copied one by one into a JSON array, keeping their order.
    this.data["messageIds"] = new JsonData();
    for (int i = 0; i < messageIDs.Length; i++)
    {
      this.data["messageIds"].Add(messageIDs[i]);
    }
    this.data["returnClover"] = returnClover;
  }
}
