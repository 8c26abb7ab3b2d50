/*
 * Asks the server to link the FB account and reports the outcome through a callback. execute
 * copies the reply's success flag into isSuccess and, only on success, updates the social hub. The
 * extension waits for completion before calling back.
 */
using System.Collections;
using LitJson;
using System;

[APItype.InformServerWithACK]
public static class DBClinkFBExt
{
  public static IEnumerator linkFB(this DatabaseManager dbm, Action<bool> isSuccessed)
  {
    DBClinkFB linkFB = new DBClinkFB(dbm);
    dbm.commandQueue.push(linkFB);
    while (linkFB.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
    isSuccessed(linkFB.isSuccess);
  }
}
public class DBClinkFB : DBCommandBase
{
  public bool isSuccess;
  public DBClinkFB(DatabaseManager dbm) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/linkFB";
    this.apiDebugCode = "LKFB";
  }

  public override IEnumerator execute()
  {
    this.executing = DBCommandBase.Status.executing;
    yield return dbm.StartCoroutine(this.send());
    isSuccess = result.isSuccess;
    if (result.isSuccess)
    {
      dbm.socialHub.setLinkFB();
    }

    this.executing = DBCommandBase.Status.completed;
  }
}
