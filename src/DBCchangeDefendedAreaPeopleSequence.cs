/*
 * Builds the request that saves a tower's defender order, sending only the leading slots that the
 * tribe's level has unlocked. Requirements and tribe level come from the runtime DatabaseManager
 * instance.
 */
using LitJson;

/// <summary>
/// 【改變守護區域人員】
/// API： changeDefendedAreaPeopleSequence
/// </summary>
public class DBCchangeDefendedAreaPeopleSequence : DBCommandBase
{
    public DBCchangeDefendedAreaPeopleSequence(DatabaseManager dbm, Tower tower) : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/changeDefendedAreaPeopleSequence";
        apiDebugCode = "TCHS";

        data["house"] = new JsonData();
        data["house"]["id"] = tower.id;
        data["house"]["defendedAreaPeopleSequence"] = new JsonData();
        
        DatabaseManager instance = DatabaseManager.getRuntime();
        for (int i = 0; i < tower.defendedAreaPeopleSequence.Count; i++)
        {
            // Slot i is checked against requirement entry i+1, and the loop stops at the first
            // locked slot. With tribe level 5 and requirements 1, 5 and 10, only the first two
            // defenders are sent.
            int requiredLv = instance.defenseAreaRequirements[(HouseType)tower.type][i+1].requiredTribalLv;
            if (instance.tribeInfo.tribalLevel >= requiredLv)
                data["house"]["defendedAreaPeopleSequence"].Add(tower.defendedAreaPeopleSequence[i]);
            else
                break;
        }
    }
}
