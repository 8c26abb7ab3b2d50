/*
 * Queues a request that puts soul-bone set soulBoneSetID on dino dinoID, sent as flat
 * soulBoneSetId and dinoId fields, and suspends the caller's coroutine until the command
 * completes. The reply is neither read nor passed back, so a failure only shows up in the warning
 * that send logs.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCequipSoulBoneSetExt
{
  /// <summary>Puts a soul-bone set on a dino. Waits for the reply.</summary>
  public static IEnumerator equipSoulBoneSet(this DatabaseManager dbm, int soulBoneSetID, int dinoID)
  {
    DBCequipSoulBoneSet equipSoulBoneSetCommand = new DBCequipSoulBoneSet(dbm, soulBoneSetID, dinoID);
    dbm.commandQueue.push(equipSoulBoneSetCommand);
    while (equipSoulBoneSetCommand.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCequipSoulBoneSet : DBCommandBase
{
  public DBCequipSoulBoneSet(DatabaseManager dbm, int soulBoneSetID, int dinoID) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "SoulBoneAction/equipSoulBoneSet";
    this.apiDebugCode = "SBES";
    this.data["soulBoneSetId"] = soulBoneSetID;
    this.data["dinoId"] = dinoID;
  }
}
