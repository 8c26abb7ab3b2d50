/*
 * Sends a dino id, currency type and amount to the feedDino endpoint and waits until the queued
 * command completes. The dino id is nested under a dino object, while type and amount sit at the
 * top level of the payload.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCspeedDinoHealingExt
{
  public static IEnumerator speedFeedDino(this DatabaseManager dbm, int dinoID, int currencyType, int amount)
  {
    DBCfeedDino speedDinoHealing = new DBCfeedDino(dbm, dinoID, currencyType, amount);
    dbm.commandQueue.push(speedDinoHealing);
    while (speedDinoHealing.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCfeedDino : DBCommandBase
{
  public DBCfeedDino(DatabaseManager dbm, int dinoID, int currencyType, int amount) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/feedDino";
    this.apiDebugCode = "DF";
    this.data["dino"] = new JsonData();
    this.data["dino"]["id"] = dinoID;
    this.data["type"] = currencyType;
    this.data["amount"] = amount;
  }
}
