/*
 * Claims the unclaimed contribution rewards on the server and then credits them to the local
 * tribe. The command sends no fields. On success, execute walks the list that
 * readNeverReceiveDevoteGifts filled and calls addToTribe with dbm.tribeInfo for each reward. The
 * caller waits for completion and shows the error text when the result has a message.
 */
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreceiveNeverReceiveDevoteGiftsExt
{
	/// <summary>
	/// Claims the unclaimed contribution rewards: on success every reward of the last read
	/// guildReceiveRewardList goes to the tribe. guildReceiveRewardList itself is not changed here.
	/// </summary>
	public static System.Collections.IEnumerator receiveNeverReceiveDevoteGifts(this DatabaseManager dbm)
    {
        // 길드 미수령 기여 보상
        var receiveNeverReceiveDevoteGifts = new DBCreceiveNeverReceiveDevoteGifts(dbm);
        dbm.commandQueue.push(receiveNeverReceiveDevoteGifts);
        while (receiveNeverReceiveDevoteGifts.executing != DBCommandBase.Status.completed)
            yield return null;

        if(!string.IsNullOrEmpty(receiveNeverReceiveDevoteGifts.result.message))
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(receiveNeverReceiveDevoteGifts.getErrorMessage()));
        }
    }
}

public class DBCreceiveNeverReceiveDevoteGifts : DBCommandBase {
    public bool isSuccess;

    public DBCreceiveNeverReceiveDevoteGifts(DatabaseManager dbm)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/receiveNeverReceiveDevoteGifts";
        apiDebugCode = "RNRD";
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;

        yield return dbm.StartCoroutine(send());

        if (result.isSuccess)
        {
            // The local credit comes from the cached list, not from the reply. For example, two
            // entries holding three rewards and one reward lead to four addToTribe calls.
            foreach (var gift in dbm.guildReceiveRewardList)
                foreach (var item in gift.rewards)
                    item.addToTribe(dbm.tribeInfo);
        }

        executing = Status.completed;
    }
}
