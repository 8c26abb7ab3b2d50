/*
 * Saves a dino's villager slots on the server. The extension method queues the command, the
 * constructor copies the list into a JSON array, and the inherited execute posts it. The caller's
 * coroutine resumes once the command completes, and no result is passed back.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCchangeEquipPeopleIdsExt
{
    /// <summary>
    /// Saves which villagers fight with the dino, in slot order (-1 for an empty slot). Waits
    /// for the reply; nothing is returned.
    /// </summary>
    public static IEnumerator changeEquipPeopleIds(this DatabaseManager dbm, int dinoID, List<int> equipPeopleIds)
    {
        DBCchangeEquipPeopleIds changeEquipPeopleIds = new DBCchangeEquipPeopleIds(dbm, dinoID, equipPeopleIds);
        dbm.commandQueue.push(changeEquipPeopleIds);
        while (changeEquipPeopleIds.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
    }
}

public class DBCchangeEquipPeopleIds : DBCommandBase
{
    public DBCchangeEquipPeopleIds(DatabaseManager dbm, int dinoID, List<int> equipPeopleIds)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "DinoAction/changeEquipPeopleIds";
        this.apiDebugCode = "DCEP";
        this.data["dinoId"] = dinoID;
        this.data["equipPeopleIds"] = new JsonData();
        // The array type is set up front so an empty list is still sent as an array. Slots keep
        // their list order, so [-1, 12] leaves the first slot empty.
        this.data["equipPeopleIds"].SetJsonType(JsonType.Array);
        for (int i = 0; i < equipPeopleIds.Count; i++) {
            this.data["equipPeopleIds"].Add(equipPeopleIds[i]);
        }
    }
}
