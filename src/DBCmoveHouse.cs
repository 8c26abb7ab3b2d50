/*
 * Saves the whole village layout after houses are moved. The constructor takes a snapshot of every
 * house in dbm.tribeInfo.houses as an id/positionID pair at creation time, so moves made after
 * queuing are not included. The extension yields one frame without waiting for the reply.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCmoveHouseExt
{
    public static IEnumerator moveHouse(this DatabaseManager dbm)
    {
        DBCmoveHouse moveHouse = new DBCmoveHouse(dbm);
        dbm.commandQueue.push(moveHouse);
        yield return null;
    }
}

/// <summary>
/// 【移動家屋】
/// API: moveHouse
/// </summary>
public class DBCmoveHouse : DBCommandBase
{
    public DBCmoveHouse(DatabaseManager dbm)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/moveHouse";
        apiDebugCode = "TMVH";

        data["houseList"] = new JsonData();
        foreach (HouseDynamicInfoObject house in dbm.tribeInfo.houses)
        {
            data["houseList"].Add(new HousePositionPair(house.id, house.positionID).ToJson());
        }
    }

    /// <summary>
    /// Shapes one entry of houseList as an object with id and positionID keys.
    /// </summary>
    private class HousePositionPair
    {
        public int id;
        public int positionID;

        public HousePositionPair(int id, int positionID)
        {
            this.id = id;
            this.positionID = positionID;
        }

        public JsonData ToJson()
        {
            JsonData json = new JsonData();
            json["id"] = id;
            json["positionID"] = positionID;
            return json;
        }
    }
}
