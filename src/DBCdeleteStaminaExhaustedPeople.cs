/*
 * Sends the ids of villagers whose stamina ran out so the server removes them, then waits for the
 * command to complete without reading the reply. The method has no this parameter, so it is called
 * as DBCdeleteStaminaExhaustedPeopleExt.deleteStaminaExhaustedPeople(dbm, ids).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCdeleteStaminaExhaustedPeopleExt
{
    public static IEnumerator deleteStaminaExhaustedPeople(DatabaseManager dbm, int[] peopleIDs)
    {
        DBCdeleteStaminaExhaustedPeople cmd = new DBCdeleteStaminaExhaustedPeople(dbm, peopleIDs);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【體力耗盡族人離開】 API: deleteStaminaExhaustedPeople. Villagers whose stamina stayed at zero leave.
/// </summary>
public class DBCdeleteStaminaExhaustedPeople : DBCommandBase
{
    public DBCdeleteStaminaExhaustedPeople(DatabaseManager dbm, int[] peopleIDs) : base(dbm)
    {
        priority = 100;
        targetAPI = "PeopleAction/deleteStaminaExhaustedPeople";
        apiDebugCode = "PDSE";
        data["peopleIds"] = new JsonData();
        // The array type is set before the loop so an empty peopleIDs is still sent as an empty
        // array.
        data["peopleIds"].SetJsonType(JsonType.Array);
        foreach (int id in peopleIDs)
            data["peopleIds"].Add(id);
    }
}
