/*
 * Asks the server to refill stamina for the listed people. The extension waits for completion but
 * returns nothing, and execute only sends the request.
 */
using System.Collections;
using System.Collections.Generic;

using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCpeopleFillStaminaExt
{
    public static IEnumerator peopleFillStamina(this DatabaseManager dbm, List<int> peopleIds)
    {
        DBCpeopleFillStamina peopleFillStamina = new DBCpeopleFillStamina(dbm, peopleIds);
        dbm.commandQueue.push(peopleFillStamina);

        while (peopleFillStamina.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Fills the villager's stamina for honey and tells the server; without the honey it says so
    /// and nothing changes.
    /// </summary>
    public static IEnumerator refillStamina(this DatabaseManager dbm, People people)
    {
        int cost = dbm.peopleFullStaminaHoneyCost;
        if (dbm.tribeInfo.honey < cost)
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(dbm.localeString("dialogs", "stamina", "notEnoughHoney")));
            yield break;
        }
        dbm.tribeInfo.honey -= cost;
        people.refillStamina();
        SystemDialog.showConnectingSplash();
        yield return dbm.StartCoroutine(dbm.peopleFillStamina(new List<int> { people.id }));
        SystemDialog.hideConnectingSplash();
    }
}

/// <summary>
/// 【人口補充體力】
/// API： peopleFullStamina
/// </summary>
public class DBCpeopleFillStamina : DBCommandBase
{
    public DBCpeopleFillStamina(DatabaseManager dbm, List<int> peopleIds)
        : base(dbm)
    {
        priority = 100;
        // The endpoint sits under PeopleAction, unlike the TribalAction commands around it.
        targetAPI = "PeopleAction/peopleFullStamina";
        apiDebugCode = "TPFS";

        data["peopleIds"] = new JsonData();
        // Adds one empty element first, so peopleIds is a JSON array whose slot 0 already exists
        // before the indexed writes below.
        data["peopleIds"].Add(new JsonData());

        for (int i = 0; i < peopleIds.Count; i++)
        {
            if (i == 0)
                data["peopleIds"][i] = peopleIds[i];
            else
                data["peopleIds"].Add(peopleIds[i]);
        } 
    }

    public override IEnumerator execute()
    {
        executing = Status.executing;

        yield return dbm.StartCoroutine(send());


        executing = Status.completed;
    }

}
