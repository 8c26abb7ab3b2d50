/*
 * Fetches formula item ids from the server and appends them to dbm.formulaList. The extension
 * polls each frame until execute has copied the ids and marked the command completed.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.RequestingData]
public static class DBCreadFormulasExt
{
  public static IEnumerator readFormulas(this DatabaseManager dbm)
  {
    DBCreadFormulas readFormulas = new DBCreadFormulas(dbm);
    dbm.commandQueue.push(readFormulas);
    while (readFormulas.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCreadFormulas : DBCommandBase
{
  public DBCreadFormulas(DatabaseManager dbm) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "TribalAction/readFormulas";
    this.apiDebugCode = "RDFM";
  }

  public override IEnumerator execute()
  {
    this.executing = DBCommandBase.Status.executing;
    yield return dbm.StartCoroutine(this.send());
    if (this.result.isSuccess)
    {
      // The list is not cleared here, so ids from an earlier read remain alongside the new ones.
      for (int i = 0; i < this.result.data["itemIds"].Count; i++)
      {
        dbm.formulaList.Add((int)this.result.data["itemIds"][i]);
      }
    }
    this.executing = DBCommandBase.Status.completed;
  }
}
