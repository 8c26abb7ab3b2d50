/*
 * Buys a dino skin on the server: the extension queues a DBCbuyDinoSkin, which carries the skin
 * ID, and yields a frame at a time until the queue marks it completed.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCbuyDinoSkinExt
{
  /// <summary>Buys a skin for soul gems. Waits for the reply.</summary>
  public static IEnumerator buyDinoSkin(this DatabaseManager dbm, int skinID)
  {
    DBCbuyDinoSkin buyDinoSkinCommand = new DBCbuyDinoSkin(dbm, skinID);
    dbm.commandQueue.push(buyDinoSkinCommand);
    // The loop ends on completion whether or not the call succeeded.
    while (buyDinoSkinCommand.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCbuyDinoSkin : DBCommandBase
{
  public DBCbuyDinoSkin(DatabaseManager dbm, int skinID) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/buyDinoSkin";
    this.apiDebugCode = "DABS";
    this.data["skinId"] = skinID;
  }
}
