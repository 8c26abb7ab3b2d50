/*
 * Sends the ids of soul bones to sell and polls once per frame until the queued command completes.
 * Only each object's soulBoneID goes into the payload, as a JSON array in list order. Nothing
 * about the result is returned.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCsellSoulBoneExt
{
  public static IEnumerator sellSoulBone(this DatabaseManager dbm, List<SoulBoneInfoObject> saleSoulBoneList)
  {
    DBCsellSoulBone sellSoulBone = new DBCsellSoulBone(dbm, saleSoulBoneList);
    dbm.commandQueue.push(sellSoulBone);
    while (sellSoulBone.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCsellSoulBone : DBCommandBase
{
  public DBCsellSoulBone(DatabaseManager dbm, List<SoulBoneInfoObject> saleSoulBoneList) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/sellSoulBone";
    this.apiDebugCode = "DLSB";
    this.data["soulBoneIdList"] = new JsonData();
    for (int i = 0; i < saleSoulBoneList.Count; i++)
    {
      this.data["soulBoneIdList"].Add(saleSoulBoneList[i].soulBoneID);
    }
  }
}
