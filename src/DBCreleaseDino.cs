/*
 * Queues a request that sends a single dino id to the sellDino endpoint and yields one frame
 * without waiting for the reply.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCreleaseDinoExt
{
  public static IEnumerator releaseDino(this DatabaseManager dbm, int dinoId)
  {
    DBCreleaseDino releaseDino = new DBCreleaseDino(dbm, dinoId);
    dbm.commandQueue.push(releaseDino);
    yield return null;
  }
}

public class DBCreleaseDino : DBCommandBase
{
  public DBCreleaseDino(DatabaseManager dbm, int dinoId) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/sellDino";
    this.apiDebugCode = "DASD";
    // The id is wrapped in a one-element array so it goes out as dinos [id].
    int[] sellDinoIdList = new int[] { dinoId };
    this.data["dinos"] = new JsonData();
    for (int i = 0; i < sellDinoIdList.Length; i++)
    {
      this.data["dinos"].Add(sellDinoIdList[i]);
    }
  }
}
