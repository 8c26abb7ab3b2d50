/*
 * Fetches recommended friends and hands the raw reply data to the social hub. The extension waits
 * each frame until execute marks the command completed. If the call fails, the hub keeps its
 * previous recommendations and no dialog appears.
 */
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCreadrecommendExt {

  public static IEnumerator readRecommend(this DatabaseManager dbm)
  {
    DBCreadRecommend readRecommend = new DBCreadRecommend(dbm);
    dbm.commandQueue.push(readRecommend);
    while (readRecommend.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCreadRecommend : DBCommandBase
{
  public DBCreadRecommend(DatabaseManager dbm) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/readRecommend";
    this.apiDebugCode = "RDRE";
  }

  public override IEnumerator execute()
  {
    this.executing = DBCommandBase.Status.executing;
    yield return dbm.StartCoroutine(this.send());
    if (result.isSuccess)
    {
      dbm.socialHub.setFriendListRecommendList(result.data);
    }
    this.executing = DBCommandBase.Status.completed;
  }
}
