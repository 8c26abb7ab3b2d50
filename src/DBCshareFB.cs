/*
 * Tells the server a share happened and reports success through a callback. execute copies the
 * reply's success flag into isSuccess before marking the command completed, and the extension
 * reads the flag only after that.
 */
using System.Collections;
using LitJson;
using System;

[APItype.InformServerWithACK]
public static class DBshareFBExt
{
  public static IEnumerator shareFB(this DatabaseManager dbm, Action<bool> isSuccessed)
  {
    DBCshareFB shareFB = new DBCshareFB(dbm);
    dbm.commandQueue.push(shareFB);
    while (shareFB.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
    isSuccessed(shareFB.isSuccess);
  }
}
public class DBCshareFB : DBCommandBase
{
  public bool isSuccess;
  public DBCshareFB(DatabaseManager dbm) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/shareFB";
    this.apiDebugCode = "SRFB";
  }

  public override IEnumerator execute()
  {
    this.executing = DBCommandBase.Status.executing;
    yield return dbm.StartCoroutine(this.send());
    isSuccess = result.isSuccess;
    this.executing = DBCommandBase.Status.completed;
  }
}
