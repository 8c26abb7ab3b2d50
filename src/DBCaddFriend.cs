/*
 * Queues a request carrying the friend id and returns after one frame without waiting, so the
 * caller never learns whether the server accepted it.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCaddFriendExt {

  public static IEnumerator addFriend(this DatabaseManager dbm, int friendId)
  {
    DBCaddFriend addFriend = new DBCaddFriend(dbm, friendId);
    dbm.commandQueue.push(addFriend);
    yield return null;
  }
}

public class DBCaddFriend : DBCommandBase
{
  public DBCaddFriend(DatabaseManager dbm, int friendId) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/addFriend";
    this.apiDebugCode = "FADF";
    this.data["friendId"] = friendId;
  }
}
