/*
 * Fetches FB share information and hands the raw reply data to the social hub. The extension polls
 * each frame until execute marks the command completed. A failed call leaves the hub unchanged and
 * shows no dialog.
 */
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCreadFBShareInfoExt
{
  public static IEnumerator readFBShareInfo(this DatabaseManager dbm)
  {
    DBCreadFBShareInfo readFBShareInfo = new DBCreadFBShareInfo(dbm);
    dbm.commandQueue.push(readFBShareInfo);
    while (readFBShareInfo.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCreadFBShareInfo : DBCommandBase
{
  public DBCreadFBShareInfo(DatabaseManager dbm) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/readFBShareInfo";
    this.apiDebugCode = "RFBS";
  }

  public override IEnumerator execute()
  {
    this.executing = DBCommandBase.Status.executing;
    yield return dbm.StartCoroutine(this.send());
    if (result.isSuccess)
    {
      dbm.socialHub.setFBShareInfo(result.data);
    }
    this.executing = DBCommandBase.Status.completed;
  }
}
