/*
 * Sends chosen reward item ids to the server and reports through a callback whether it succeeded.
 * The extension polls until execute has copied the reply's success flag into isSuccess and set
 * completed.
 */
using System.Collections;
using LitJson;
using System;

[APItype.InformServerWithACK]
public static class DBCrecommandFBExt
{
  public static IEnumerator recommandFB(this DatabaseManager dbm, int[] rewards, Action<bool> isSuccessed)
  {
    DBCrecommandFB recommandFB = new DBCrecommandFB(dbm, rewards);
    dbm.commandQueue.push(recommandFB);
    while (recommandFB.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }

    isSuccessed(recommandFB.isSuccess);
  }
}

public class DBCrecommandFB : DBCommandBase
{
  public bool isSuccess;
  public DBCrecommandFB(DatabaseManager dbm, int[] rewards) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/recommandFB";
    this.apiDebugCode = "RCFB";
    // Rewards become a JSON array in the given order; for example, {3, 7} is sent as item [3, 7].
    this.data["item"] = new JsonData();
    for (int i = 0; i < rewards.Length; i++)
    {
      this.data["item"].Add(rewards[i]);
    }
  }

  public override IEnumerator execute()
  {
    this.executing = DBCommandBase.Status.executing;
    yield return dbm.StartCoroutine(this.send());
    isSuccess = result.isSuccess;
    this.executing = DBCommandBase.Status.completed;
  }
}
