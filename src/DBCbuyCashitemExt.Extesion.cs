/*
 * Coroutine extension that queues a DBCbuyCashItem and yields one frame at a time until its status
 * becomes completed. On failure it shows the error in a confirm dialog, then reports the success
 * flag.
 */
using System.Collections;

[ APItype.InformServerWithACK ]
public static class DBCbuyCashitemExt
{
    public static IEnumerator buyCashItem( this DatabaseManager dbm
                                               , string itemId
                                               , System.Action<bool> isSuccess)
    {
        var cmd = new DBCbuyCashItem(dbm, itemId);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
        if(!cmd.result.isSuccess)
        {
            yield return dbm.StartCoroutine( SystemDialog.confirmDialog(cmd.getErrorMessage(), string.Empty));
        }
        isSuccess(cmd.result.isSuccess);
    }

}
