/*
 * Refreshes the skills of one group. readBandSkillGroup queues the command with groupId, waits,
 * and shows the error text when the result has a message. Execute writes each "bandSkillList"
 * entry into the cached guild detail and summary, keyed by its "id".
 */
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadBandSkillGroupExt
{
	public static System.Collections.IEnumerator readBandSkillGroup(this DatabaseManager dbm, int groupId)
    {
        // 기술 그룹별 레벨/경험치 리스팅
        var readBandSkillGroup = new DBCreadBandSkillGroup(dbm, groupId);
        dbm.commandQueue.push(readBandSkillGroup);
        while (readBandSkillGroup.executing != DBCommandBase.Status.completed)
            yield return null;

        if(!string.IsNullOrEmpty(readBandSkillGroup.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(readBandSkillGroup.getErrorMessage()));
        }
    }
}

public class DBCreadBandSkillGroup : DBCommandBase {
    public DBCreadBandSkillGroup(DatabaseManager dbm, int groupId)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/readBandSkillGroup";
        apiDebugCode = "RBSG";

        data["groupId"] = groupId;
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        if (result.isSuccess && result.data.Keys.Contains("bandSkillList"))
        {
            JsonData skills = result.data["bandSkillList"];
            int skillID;
            for (int i = 0; i < skills.Count; ++i)
            {
                skillID = JsonToValue.Int(skills[i], "id", -1);
                // guildDetail must already hold an entry for each returned id, because exp and
                // recommend are set on an existing entry rather than on a new one.
                dbm.guildDetail.skillInfo[skillID].exp = JsonToValue.Int(skills[i], "exp", -1);
                dbm.guildDetail.skillInfo[skillID].recommend = JsonToValue.Bool(skills[i], "recommend", false);
                // The summary stores only the level. For example, the entry {id: 4, exp: 120,
                // level: 2} sets guildDetail.skillInfo[4].exp to 120 and guildSummary.skillInfo[4]
                // to 2.
                dbm.guildSummary.skillInfo[skillID] = JsonToValue.Int(skills[i], "level", -1);
            }
        }

        executing = Status.completed;
    }
}
