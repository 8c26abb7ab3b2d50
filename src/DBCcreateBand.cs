/*
 * Creates a guild from a name, a short name and a resource type. createBand queues the command and
 * waits for it. It shows the error text when the result has a message. It then calls result with
 * createSucceed and ID with bandID, in that order.
 */
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCcreateBandExt
{
    public static System.Collections.IEnumerator createBand(this DatabaseManager dbm, string bandName,
                                                      string shortName, int resourceType,
                                                      System.Action<bool> result, System.Action<int> ID)
    {
        // 길드생성
        var createBand = new DBCcreateBand(dbm, bandName, shortName, resourceType);
        dbm.commandQueue.push(createBand);
        while (createBand.executing != DBCommandBase.Status.completed)
            yield return null;

        if(!string.IsNullOrEmpty(createBand.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(createBand.getErrorMessage()));
        }

        // Both callbacks run even after a failure, so callers must check the bool before they use
        // the id.
        result.Invoke(createBand.createSucceed);

        ID.Invoke(createBand.bandID);
    }
}

public class DBCcreateBand : DBCommandBase {
    public bool createSucceed;
    public int bandID;

    public DBCcreateBand(DatabaseManager dbm, string bandName, string shortName, int resourceType)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/createBand";
        apiDebugCode = "CTBD";

        data["name"] = bandName;
        data["shortName"] = shortName;
        data["resourceType"] = resourceType;
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        if (result.isSuccess)
        {
            createSucceed = true;
            // The new guild's id comes from "bandId" in the reply.
            bandID = (int)result.data["bandId"];
        }
        else
        {
            createSucceed = false;
            // -1 marks that no guild was created, so ID receives -1 whenever result receives
            // false.
            bandID = -1;
        }

        executing = Status.completed;
    }
}
