/*
 * Asks the server to build a dino zoo and writes the id the server assigns back into the caller's
 * own DinoZooInfoObject. The command keeps a reference to that object, so the caller sees the new
 * id once its wait loop ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.RequestingData]
public static class DBCcreateDinoZooExt
{
    public static IEnumerator createDinoZoo(this DatabaseManager dbm, DinoZooInfoObject zoo)
    {
        DBCcreateDinoZoo cmd = new DBCcreateDinoZoo(dbm, zoo);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【建造恐龍園】 API: createDinoZoo. Builds a dino zoo on the next zoo slot.
/// </summary>
public class DBCcreateDinoZoo : DBCommandBase
{
    /// <summary>
    /// The command keeps this reference so execute can write the server-given id into the same
    /// object the caller passed in.
    /// </summary>
    DinoZooInfoObject zoo;

    public DBCcreateDinoZoo(DatabaseManager dbm, DinoZooInfoObject zoo) : base(dbm)
    {
        this.zoo = zoo;
        priority = 100;
        targetAPI = "TribalAction/createDinoZoo";
        apiDebugCode = "TCDZ";
        data["dinoZoo"] = new JsonData();
        data["dinoZoo"]["positionID"] = zoo.positionID;
        data["dinoZoo"]["profitStartTime"] = zoo.profitStartTime;
    }

    /// <summary>The server gives the new zoo its id.</summary>
    public override IEnumerator execute()
    {
        executing = Status.executing;
        yield return dbm.StartCoroutine(send());
        if (result.isSuccess && result.data != null && result.data.IsObject)
            zoo.id = JsonToValue.Int(result.data, "id", zoo.id);
        executing = Status.completed;
    }
}
