/*
 * Queues a request to evolve one dino and waits for it to complete. The id is nested as dino.id,
 * the same shape the leveling and growing requests use, and nothing from the reply reaches the
 * caller.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCevolutionDinoExt
{
  /// <summary>Evolves a dino into its next form. Waits for the reply.</summary>
  public static IEnumerator evolutionDino(this DatabaseManager dbm, int dinoID)
  {
    DBCevolutionDino evolutionDinoCommand = new DBCevolutionDino(dbm, dinoID);
    dbm.commandQueue.push(evolutionDinoCommand);
    while (evolutionDinoCommand.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCevolutionDino : DBCommandBase
{
  public DBCevolutionDino(DatabaseManager dbm, int dinoID) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/evolutionDino";
    this.apiDebugCode = "DAED";
    this.data["dino"] = new JsonData();
    this.data["dino"]["id"] = dinoID;
  }
}
