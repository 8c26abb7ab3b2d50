using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCbuyDinoBackpackExt
{
  /// <summary>Unlocks one more battle-item slot of a dino; the slot was already opened locally. Waits for the reply.</summary>
  public static IEnumerator buyDinoBackpack(this DatabaseManager dbm, int dinoID)
  {
    DBCbuyDinoBackpack buyDinoBackpackCommand = new DBCbuyDinoBackpack(dbm, dinoID);
    dbm.commandQueue.push(buyDinoBackpackCommand);
    while (buyDinoBackpackCommand.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCbuyDinoBackpack : DBCommandBase
{
  public DBCbuyDinoBackpack(DatabaseManager dbm, int dinoID) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/buyDinoBackpack";
    this.apiDebugCode = "DABB";
    this.data["dinoId"] = dinoID;
  }
}
