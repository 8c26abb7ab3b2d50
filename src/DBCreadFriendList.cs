/*
 * Fetches the player's friend list and passes the raw reply data to the social hub for parsing.
 * The extension polls once per frame until the command is completed. A failed call leaves the hub
 * unchanged and shows nothing.
 */
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCreadFriendListExt {

  public static IEnumerator readFriendList(this DatabaseManager dbm)
  {
    DBCreadFriendList readFriendList = new DBCreadFriendList(dbm);
    dbm.commandQueue.push(readFriendList);
    while (readFriendList.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCreadFriendList : DBCommandBase
{
  public DBCreadFriendList(DatabaseManager dbm) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/readFriendList";
    this.apiDebugCode = "RDFL";
  }

  public override IEnumerator execute()
  {
    this.executing = DBCommandBase.Status.executing;
    yield return dbm.StartCoroutine(this.send());
    if (this.result.isSuccess)
    {
      dbm.socialHub.setMyFriendList(this.result.data);
    }
    this.executing = DBCommandBase.Status.completed;
  }
}
