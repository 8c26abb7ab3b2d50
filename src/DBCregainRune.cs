/*
 * Sends a dino id, its rune ids and a soul gem cost to the server, then waits until the queued
 * command completes. Nothing is returned to the caller.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCregainRuneExt
{
  public static IEnumerator regainRune(this DatabaseManager dbm, int dinoID, int[] runeIDs, int removeCost)
  {
    DBCregainRune regainRune = new DBCregainRune(dbm, dinoID, runeIDs, removeCost);
    dbm.commandQueue.push(regainRune);
    while (regainRune.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCregainRune : DBCommandBase
{
  public DBCregainRune(DatabaseManager dbm, int dinoID, int[] runeIDs, int removeCost) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "DinoAction/regainRune";
    this.apiDebugCode = "DRGR";
    this.data["dino"] = new JsonData();
    this.data["dino"]["id"] = dinoID;
    this.data["dino"]["runeID"] = new JsonData();
    // Exactly five entries are read, so runeIDs needs at least five elements. Extra elements are
    // ignored, and a shorter array throws an index exception.
    for (int i = 0; i < 5; i++)
    {
      this.data["dino"]["runeID"].Add(runeIDs[i]);
    }
    this.data["soulGem"] = removeCost;
  }
}
