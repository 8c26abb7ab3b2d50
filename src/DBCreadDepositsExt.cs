/*
 * Queues a deposits read and waits for completion with no dialog or callback; the results land in
 * the shop.
 */
using System.Collections;

[ APItype.RequestingData ]
public static class DBCreadDepositsExt
{
    public static IEnumerator readStoreEventProgress(this DatabaseManager dbm)
    {
        var cmd = new DBCreadDeposits(dbm);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}
