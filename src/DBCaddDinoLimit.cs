using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCaddDinoLimitExt
{
  /// <summary>Buys more dino space; the space was already added locally. Waits for the reply.</summary>
  public static IEnumerator addDinoLimit(this DatabaseManager dbm)
  {
    DBCaddDinoLimit addDinoLimitCommand = new DBCaddDinoLimit(dbm);
    dbm.commandQueue.push(addDinoLimitCommand);
    while (addDinoLimitCommand.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCaddDinoLimit : DBCommandBase
{
  public DBCaddDinoLimit(DatabaseManager dbm) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/addDinoLimit";
    this.apiDebugCode = "DADL";

  }
}
