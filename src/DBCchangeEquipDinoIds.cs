using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCchangeEquipDinoIdsExt
{
    /// <summary>
    /// Saves which dino souls a dino (targetType 0) or a tower (targetType 1) wears, in slot order
    /// (-1 for an empty slot, -2 for a slot not bought). Waits for the reply; nothing is returned.
    /// </summary>
    public static IEnumerator changeEquipDinoIds(this DatabaseManager dbm, int targetType, int targetID, List<int> equipDinoIds)
    {
        DBCchangeEquipDinoIds changeEquipDinoIds = new DBCchangeEquipDinoIds(dbm, targetType, targetID, equipDinoIds);
        dbm.commandQueue.push(changeEquipDinoIds);
        while (changeEquipDinoIds.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
    }
}

public class DBCchangeEquipDinoIds : DBCommandBase
{
    public DBCchangeEquipDinoIds(DatabaseManager dbm, int targetType, int targetID, List<int> equipDinoIds)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "DinoAction/changeEquipDinoIds";
        this.apiDebugCode = "DCED";
        this.data["targetType"] = targetType;
        this.data["targetId"] = targetID;
        this.data["equipDinoIds"] = new JsonData();
        this.data["equipDinoIds"].SetJsonType(JsonType.Array);
        for (int i = 0; i < equipDinoIds.Count; i++) {
            this.data["equipDinoIds"].Add(equipDinoIds[i]);
        }
    }
}
