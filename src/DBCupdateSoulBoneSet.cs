/*
 * Stores which soul bones fill a soul bone set and waits until the queued command completes. The
 * ids go out as a slots array in the given order, so soulBonesID[i] is sent as the i-th slot.
 * Nothing is returned to the caller.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCupdateSoulBoneSetExt
{
  public static IEnumerator updateSoulBoneSet(this DatabaseManager dbm, int soulboneSetID, int[] soulBonesID)
  {
    DBCupdateSoulBoneSet updateSoulBoneSet = new DBCupdateSoulBoneSet(dbm, soulboneSetID, soulBonesID);
    dbm.commandQueue.push(updateSoulBoneSet);
    while (updateSoulBoneSet.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCupdateSoulBoneSet : DBCommandBase
{
  public DBCupdateSoulBoneSet(DatabaseManager dbm, int soulBoneSetID, int[] soulBonesID) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/updateSoulBoneSet";
    this.apiDebugCode = "USBS";
    this.data["soulBoneSetId"] = soulBoneSetID;
    this.data["slots"] = new JsonData();
    for (int i = 0; i < soulBonesID.Length; i++)
    {
      this.data["slots"].Add(soulBonesID[i]);
    }
  }
}
