/*
 * Queues a request that sets one dino's skin, sent as two flat ids, dinoId and skinId, and waits
 * until the command completes. The reply is not read, and a failure is not reported to the caller.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCchangeDinoSkinExt
{
  /// <summary>Puts a skin on a dino. Waits for the reply.</summary>
  public static IEnumerator changeDinoSkin(this DatabaseManager dbm, int dinoID, int skinID)
  {
    DBCchangeDinoSkin changeDinoSkinCommand = new DBCchangeDinoSkin(dbm, dinoID, skinID);
    dbm.commandQueue.push(changeDinoSkinCommand);
    while (changeDinoSkinCommand.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCchangeDinoSkin : DBCommandBase
{
  public DBCchangeDinoSkin(DatabaseManager dbm, int dinoID, int skinID) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/changeDinoSkin";
    this.apiDebugCode = "DACS";
    this.data["dinoId"] = dinoID;
    this.data["skinId"] = skinID;
  }
}
