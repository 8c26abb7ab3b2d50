/*
 * Sends experience of one resource type to a band skill and copies the skill states the server
 * returns into the cached guild data. The constructor fills the request body. Execute waits for
 * the send coroutine. Then, on success with a "bandSkillList" array, it writes exp and recommend
 * into dbm.guildDetail.skillInfo and the level into dbm.guildSummary.skillInfo, keyed by each
 * entry's "id".
 */
using LitJson;

public class DBCaddBandSkillExp : DBCommandBase
{
    public DBCaddBandSkillExp(DatabaseManager dbm, int skillID, ResourceType resourceType, int amount)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "BandAction/addBandSkillExp";
        this.apiDebugCode = "ABSE";
        this.data["id"] = skillID;
        this.data["resourceType"] = (int) resourceType;
        this.data["amount"] = amount;
    }

    public override System.Collections.IEnumerator execute()
    {
        this.executing = Status.executing;


        yield return this.dbm.StartCoroutine(this.send());

        if (this.result.isSuccess && this.result.data.Keys.Contains("bandSkillList"))
        {
            JsonData skills = this.result.data["bandSkillList"];
            for (int i = 0; i < skills.Count; i++)
            {
                int skillId = JsonToValue.Int(skills[i], "id", -1);
                dbm.guildDetail.skillInfo[skillId].exp = JsonToValue.Int(skills[i], "exp", -1);
                dbm.guildDetail.skillInfo[skillId].recommend = JsonToValue.Bool(skills[i], "recommend", false);
                dbm.guildSummary.skillInfo[skillId] = JsonToValue.Int(skills[i], "level", -1);
            }
        }

        this.executing = Status.completed;
    }
}
