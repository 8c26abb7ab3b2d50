using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCbuyEquipDinoSlotExt
{
  /// <summary>Buys one more soul slot of a dino or a tower. Waits for the reply.</summary>
  public static IEnumerator buyEquipDinoSlot(this DatabaseManager dbm, int targetType, int targetID)
  {
    DBCbuyEquipDinoSlot buyEquipDinoSlotCommand = new DBCbuyEquipDinoSlot(dbm, targetType, targetID);
    dbm.commandQueue.push(buyEquipDinoSlotCommand);
    while (buyEquipDinoSlotCommand.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCbuyEquipDinoSlot : DBCommandBase
{
  public DBCbuyEquipDinoSlot(DatabaseManager dbm, int targetType, int targetID) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/buyEquipDinoSlot";
    this.apiDebugCode = "DABE";
    // 0 is a dino, 1 a tower.
    this.data["targetType"] = targetType;
    this.data["targetId"] = targetID;
  }
}
