/*
 * Queues a command carrying a skill id, resource type and amount, and waits each frame until it
 * completes. It then reports the server's success flag to the callback.
 */
using System.Collections;
using LitJson;
using System;

[APItype.RequestingData]
public static class DBCaddBandSkillExpExt
{
    public static IEnumerator addBandSkillExp(this DatabaseManager dbm, int skillID, ResourceType resourceType, int amount, Action<bool> result)
    {
        DBCaddBandSkillExp addBandSkillExp = new DBCaddBandSkillExp(dbm, skillID, resourceType, amount);
        dbm.commandQueue.push(addBandSkillExp);
        while (addBandSkillExp.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }

        // A non-empty message shows a fixed localized notice, not the message text.
        if (!string.IsNullOrEmpty(addBandSkillExp.result.message))
        {
            yield return dbm.StartCoroutine(
              SystemDialog.confirmDialog(dbm.localeString("dialogs", "guildSkillFullExp", "description"), string.Empty));
        }

        result(addBandSkillExp.result.isSuccess);
    }
}
