/*
 * Sends a dino id with a soul gem amount to the server and polls each frame until the queued
 * command reports completed. No outcome is returned to the caller.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCspeedUpDinoEquipCDTimeExt
{
  public static IEnumerator speedUpDinoEquipCDTime(this DatabaseManager dbm, int dinoID, int soulGem)
  {
    DBCspeedUpDinoEquipCDTime speedUpDinoEquipCDTime = new DBCspeedUpDinoEquipCDTime(dbm, dinoID, soulGem);
    dbm.commandQueue.push(speedUpDinoEquipCDTime);
    while (speedUpDinoEquipCDTime.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCspeedUpDinoEquipCDTime : DBCommandBase
{
  public DBCspeedUpDinoEquipCDTime(DatabaseManager dbm, int dinoID, int soulGem) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/speedUpDinoEquipCDTime";
    this.apiDebugCode = "DSST";
    this.data["dinoId"] = dinoID;
    this.data["soulGem"] = soulGem;
  }
}
