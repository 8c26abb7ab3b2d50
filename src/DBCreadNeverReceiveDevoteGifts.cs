/*
 * Reads the guild contribution rewards that have not been received yet into
 * dbm.guildReceiveRewardList. readNeverReceiveDevoteGifts queues the command, waits, and shows the
 * error text when the result has a message. receiveNeverReceiveDevoteGifts later walks this list
 * to credit the tribe, so this read should come before a claim.
 */
using UnityEngine;
using LitJson;
using System.Linq;

[APItype.RequestingData]
public static class DBCreadNeverReceiveDevoteGiftsExt
{
	public static System.Collections.IEnumerator readNeverReceiveDevoteGifts(this DatabaseManager dbm)
    {
        // 길드 미수령 기여 보상
        var readNeverReceiveDevoteGifts = new DBCreadNeverReceiveDevoteGifts(dbm);
        dbm.commandQueue.push(readNeverReceiveDevoteGifts);
        while (readNeverReceiveDevoteGifts.executing != DBCommandBase.Status.completed)
            yield return null;

        if(!string.IsNullOrEmpty(readNeverReceiveDevoteGifts.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(readNeverReceiveDevoteGifts.getErrorMessage()));
        }
    }
}

public class DBCreadNeverReceiveDevoteGifts : DBCommandBase {
    public bool isSuccess;

    public DBCreadNeverReceiveDevoteGifts(DatabaseManager dbm)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/readNeverReceiveDevoteGifts";
        apiDebugCode = "RRDG";
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;


        yield return dbm.StartCoroutine(send());

        // On failure, or when "gifts" is missing, the list keeps its previous entries.
        if (result.isSuccess && result.data.Keys.Contains("gifts"))
        {

            // "gifts" is a JSON object, and each key with its value makes one entry. The list is
            // cleared first, so repeated reads replace the earlier entries.
            dbm.guildReceiveRewardList.Clear();
            // Each key goes to the constructor together with its value. For example, a gifts
            // object with two keys yields two entries.
            foreach (var key in result.data["gifts"].Keys)
                dbm.guildReceiveRewardList.Add(new GuildReceiveRewardInfoObject(key, result.data["gifts"][key]));
        }

        executing = Status.completed;
    }
}
