/*
 * Sends the tribe's current totem photo id to the server and waits until the queued command
 * completes.
 */
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCupTotemExt
{
  /// <summary>Saves the tribe's totem look, already changed locally. Waits for the reply.</summary>
  public static IEnumerator upTotem(this DatabaseManager dbm)
  {
    DBCupTotem upTotemCommand = new DBCupTotem(dbm);
    dbm.commandQueue.push(upTotemCommand);
    while (upTotemCommand.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCupTotem : DBCommandBase
{
  public DBCupTotem(DatabaseManager dbm) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "TribalAction/upTotem";
    this.apiDebugCode = "TAUT";
    // The id is read when the command is built, not when it is sent, so the local change must come
    // before upTotem is called.
    this.data["photoID_Totem"] = dbm.tribeInfo.photoID_Totem;
  }
}
