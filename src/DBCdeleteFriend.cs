/*
 * Queues a request to remove the friend with the given id and yields one frame without waiting, so
 * success or failure never reaches the caller.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCdeleteFriendExt {

  public static IEnumerator deleteFriend(this DatabaseManager dbm, int friendId)
  {
    DBCdeleteFriend deleteFriend = new DBCdeleteFriend(dbm, friendId);
    dbm.commandQueue.push(deleteFriend);
    yield return null;
  }
}

public class DBCdeleteFriend : DBCommandBase
{
  public DBCdeleteFriend(DatabaseManager dbm, int friendId) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/delFriend";
    this.apiDebugCode = "FDEF";
    this.data["friendId"] = friendId;
  }
}
