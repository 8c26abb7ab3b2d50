/*
 * Feeds tribute dinos to a target dino on the server and waits for the command to complete. The
 * constructor builds the body from the dino id, the tribute ids and the payment type, and the
 * inherited execute posts it without reading the reply.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBClevelingDinoExt
{
  /// <summary>Feeds tributes to a dino, paid with coins (1) or soul gems (2). Waits for the reply.</summary>
  public static IEnumerator levelingDino(this DatabaseManager dbm, int dinoID, int[] tributeDinoIDs, int resourceType)
  {
    DBClevelingDino levelingDinoCommand = new DBClevelingDino(dbm, dinoID, tributeDinoIDs, resourceType);
    dbm.commandQueue.push(levelingDinoCommand);
    while (levelingDinoCommand.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBClevelingDino : DBCommandBase
{
  public DBClevelingDino(DatabaseManager dbm, int dinoID, int[] tributeDinoIDs, int resourceType) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/levelingDino";
    this.apiDebugCode = "DALD";
    this.data["dino"] = new JsonData();
    this.data["dino"]["id"] = dinoID;
    this.data["tributes"] = new JsonData();
    // The array type is set first so an empty tribute list is still sent as an array, with ids in
    // the caller's order.
    this.data["tributes"].SetJsonType(JsonType.Array);
    for (int i = 0; i < tributeDinoIDs.Length; i++)
    {
      this.data["tributes"].Add(tributeDinoIDs[i]);
    }
    // 1 pays with coins, 2 with soul gems.
    this.data["resourceType"] = resourceType;
  }
}
