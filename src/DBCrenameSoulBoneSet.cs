/*
 * Sends a new name for a soul bone set, keyed by its id, and polls once per frame until the queued
 * command reaches completed. No result is passed back, so callers cannot tell success from failure
 * here.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCrenameSoulBoneSetExt
{
  public static IEnumerator renameSoulBoneSet(this DatabaseManager dbm, int soulBoneSetID, string soulBoneSetName)
  {
    DBCrenameSoulBoneSet renameSoulBoneSet = new DBCrenameSoulBoneSet(dbm, soulBoneSetID, soulBoneSetName);
    dbm.commandQueue.push(renameSoulBoneSet);
    while (renameSoulBoneSet.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCrenameSoulBoneSet : DBCommandBase
{
  public DBCrenameSoulBoneSet(DatabaseManager dbm, int soulBoneSetID, string soulBoneSetName) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/renameSoulBoneSet";
    this.apiDebugCode = "RNSS";
    this.data["soulBoneSetId"] = soulBoneSetID;
    this.data["name"] = soulBoneSetName;
  }
}
