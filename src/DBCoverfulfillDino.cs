/*
 * Queues a growingDino request for one dino and waits for it to complete. The id is nested as
 * dino.id, and the reply is not passed back to the caller.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCoverfulfillDinoExt
{
  /// <summary>Raises a dino's level cap with a growth item. Waits for the reply.</summary>
  public static IEnumerator growingDino(this DatabaseManager dbm, int dinoID)
  {
    DBCoverfulfillDino growingDinoCommand = new DBCoverfulfillDino(dbm, dinoID);
    dbm.commandQueue.push(growingDinoCommand);
    while (growingDinoCommand.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCoverfulfillDino : DBCommandBase
{
  public DBCoverfulfillDino(DatabaseManager dbm, int dinoID) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/growingDino";
    this.apiDebugCode = "DAGD";
    this.data["dino"] = new JsonData();
    this.data["dino"]["id"] = dinoID;
  }
}
