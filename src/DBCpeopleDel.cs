/*
 * Asks the server to remove one villager, sending only people.id, and waits for the command to
 * complete. The reply is not read, and the caller is not told whether the removal succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCpeopleDelExt
{
    public static IEnumerator peopleDel(this DatabaseManager dbm, People people)
    {
        DBCpeopleDel cmd = new DBCpeopleDel(dbm, people);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【遣散族人】 API: peopleDel. Sends a villager away.
/// </summary>
public class DBCpeopleDel : DBCommandBase
{
    public DBCpeopleDel(DatabaseManager dbm, People people) : base(dbm)
    {
        priority = 100;
        targetAPI = "PeopleAction/peopleDel";
        apiDebugCode = "PDEL";
        data["peopleId"] = people.id;
    }
}
