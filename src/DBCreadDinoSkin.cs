/*
 * Fetches the dino skin item ids the player owns and stores them on the database manager. The
 * extension only waits for completion, while execute replaces possessDinoSkinsList with a new list
 * built from itemIds.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.RequestingData]
public static class DBCreadDinoSkinExt
{
  public static IEnumerator readDinoSkin(this DatabaseManager dbm)
  {
    DBCreadDinoSkin readDinoSkin = new DBCreadDinoSkin(dbm);
    dbm.commandQueue.push(readDinoSkin);
    while (readDinoSkin.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCreadDinoSkin : DBCommandBase
{
  public DBCreadDinoSkin(DatabaseManager dbm) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/readDinoSkin";
    this.apiDebugCode = "RDSK";
  }

  public override IEnumerator execute()
  {
    this.executing = DBCommandBase.Status.executing;
    yield return dbm.StartCoroutine(this.send());
    if (this.result.isSuccess)
    {
      dbm.possessDinoSkinsList = null;
      // On failure the existing list is left untouched.
      dbm.possessDinoSkinsList = new List<int>(JsonToValue.IntArray(this.result.data, "itemIds"));
    }
    this.executing = DBCommandBase.Status.completed;
  }
}
