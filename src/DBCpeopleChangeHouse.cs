/*
 * Moves a villager to another house on the server. Once the command completes, it hands the raw
 * ResponseType to setResult so the caller can check success itself; no error dialog is shown here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCpeopleChangeHouseExt
{
    public static IEnumerator peopleChangeHouse(this DatabaseManager dbm, People people, int houseID, Action<ResponseType> setResult)
    {
        DBCpeopleChangeHouse cmd = new DBCpeopleChangeHouse(dbm, people, houseID);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
        // setResult may be null when the caller does not need the outcome.
        if (setResult != null)
            setResult(cmd.result);
    }
}

/// <summary>
/// 【族人搬家】 API: peopleChangeHouse. Moves a villager into another house.
/// </summary>
public class DBCpeopleChangeHouse : DBCommandBase
{
    public DBCpeopleChangeHouse(DatabaseManager dbm, People people, int houseID) : base(dbm)
    {
        priority = 100;
        targetAPI = "PeopleAction/peopleChangeHouse";
        apiDebugCode = "PCHH";
        data["peopleId"] = people.id;
        data["houseId"] = houseID;
    }
}
