/*
 * Buys a photo skin for a house. buyHousePhoto queues a DBCbuyHousePhoto and waits, frame by
 * frame, until its executing status reaches completed. The request nests the house id and photo id
 * under "house" and sends resourceType beside it.
 */
using UnityEngine;

using LitJson;


[APItype.InformServerWithACK]
public static class DBCbuyHousePhotoExt
{
    public static System.Collections.IEnumerator buyHousePhoto
        (this DatabaseManager dbm, Tower tower, int skinID, int resourceType, int cost)
    {
        var buyRareDino = new DBCbuyHousePhoto(dbm, tower, skinID, resourceType, cost);
        dbm.commandQueue.push(buyRareDino);
        while (buyRareDino.executing != DBCommandBase.Status.completed)
            yield return null;
    }
}

public class DBCbuyHousePhoto : DBCommandBase {

    public DBCbuyHousePhoto(DatabaseManager dbm, Tower tower, int skinID, int resourceType, int cost)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/buyHousePhoto";
        apiDebugCode = "TBHP";

        // The nested object has to exist before its id and photoID keys can be set on it.
        data["house"] = new JsonData();
        data["house"]["id"] = tower.id;
        data["house"]["photoID"] = skinID;
        data["resourceType"] = resourceType;
    }
}
