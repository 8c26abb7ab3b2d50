using System;
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCenhanceSoulBoneExt
{
  /// <summary>
  /// Enhances a soul bone, paid with coins or soul gems (resourceType). The bone as the server
  /// sends it back goes to the callback; on failure the callback is not called.
  /// </summary>
  public static IEnumerator enhanceSoulBone(this DatabaseManager dbm, int soulBoneID, int resourceType, Action<SoulBoneInfoObject> enhanced)
  {
    DBCenhanceSoulBone enhanceSoulBone = new DBCenhanceSoulBone(dbm, soulBoneID, resourceType);
    dbm.commandQueue.push(enhanceSoulBone);
    while (enhanceSoulBone.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
    if (enhanceSoulBone.output != null && enhanced != null)
      enhanced(enhanceSoulBone.output);
  }
}

public class DBCenhanceSoulBone : DBCommandBase
{
  public SoulBoneInfoObject output;

  public DBCenhanceSoulBone(DatabaseManager dbm, int soulBoneID, int resourceType) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "SoulBoneAction/enhanceSoulBone";
    this.apiDebugCode = "SBEH";
    this.data["soulBoneId"] = soulBoneID;
    this.data["resourceType"] = resourceType;
  }

  public override IEnumerator execute()
  {
    executing = Status.executing;
    yield return dbm.StartCoroutine(send());
    if (result.isSuccess && result.data != null && result.data.IsObject && ((IDictionary)result.data).Contains("soulBone"))
    {
      output = new SoulBoneInfoObject(result.data["soulBone"]);
    }
    executing = Status.completed;
  }
}
