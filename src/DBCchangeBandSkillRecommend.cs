/*
 * Sends a recommend change for one band skill, identified only by its id. changeBandSkillRecommend
 * queues the command and waits for it to complete. If the result has a message, it shows the
 * command's error text in a confirm dialog. Execute copies result.isSuccess into the command's own
 * field.
 */
using UnityEngine;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCchangeBandSkillRecommendExt
{
	public static System.Collections.IEnumerator changeBandSkillRecommend(this DatabaseManager dbm, int skillID)
    {
        // 추천변경
        var changeBandSkillRecommend = new DBCchangeBandSkillRecommend(dbm, skillID);
        dbm.commandQueue.push(changeBandSkillRecommend);
        while (changeBandSkillRecommend.executing != DBCommandBase.Status.completed)
            yield return null;

        if (!string.IsNullOrEmpty(changeBandSkillRecommend.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(changeBandSkillRecommend.getErrorMessage()));
        }
    }
}

public class DBCchangeBandSkillRecommend : DBCommandBase {
    public bool isSuccess;

    public DBCchangeBandSkillRecommend(DatabaseManager dbm, int skillID)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/changeBandSkillRecommend";
        apiDebugCode = "CBSR";

        data["id"] = skillID;
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        // The outcome is stored on the command so that anything holding this instance can check it
        // after completion.
        isSuccess = result.isSuccess;

        executing = Status.completed;
    }
}
