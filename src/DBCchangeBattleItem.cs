/*
 * Sends a dino's battle item list to the server and waits for the command to complete. Nothing
 * from the reply is read, so the inherited execute only posts the request and completes.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCchangeBattleItemExt
{
  public static IEnumerator changeBattleItem(this DatabaseManager dbm, int dinoId, int[] battleItems)
  {
    DBCchangeBattleItem changeBattleItem = new DBCchangeBattleItem(dbm, dinoId, battleItems);
    dbm.commandQueue.push(changeBattleItem);
    // Waits for completion; the dino's items were already changed locally by the caller.
    while (changeBattleItem.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCchangeBattleItem : DBCommandBase
{
  public DBCchangeBattleItem(DatabaseManager dbm, int dinoId, int[] battleItems) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/changeBattleItem";
    this.apiDebugCode = "DACB";
    this.data["dino"] = new JsonData();
    this.data["dino"]["id"] = dinoId;
    this.data["dino"]["battleItems"] = new JsonData();
    // The array type is set before filling, so an empty battleItems is still sent as an array. The
    // ids keep their order, so {3, 7} is sent as [3, 7].
    this.data["dino"]["battleItems"].SetJsonType(JsonType.Array);
    for (int i = 0; i < battleItems.Length; i++)
    {
      this.data["dino"]["battleItems"].Add(battleItems[i]);
    }
  }
}
