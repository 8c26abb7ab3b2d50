/*
 * Queues a cash item list read for the given platform and waits until it completes. It gives no
 * success callback, so a failure shows only as the confirm dialog with the command's error.
 */
using System.Collections;

[ APItype.RequestingData ]
public static class DBCreadCashItemListExt
{
	public static IEnumerator readCashItemList( this DatabaseManager dbm
                                                , Shop.GroupId platform )
	{
        var cmd = new DBCreadCashItemList(dbm, platform);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
        if (!cmd.result.isSuccess)
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(cmd.getErrorMessage(), string.Empty));
        }
    }
}
