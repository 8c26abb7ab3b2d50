/*
 * Extension coroutine for a Google purchase. It builds and queues the command, then yields every
 * frame until the command reports completed, whatever the outcome.
 */
using System.Collections;

[ APItype.InformServerWithACK ]
public static class DBCpurchaseGoogleProductsExt
{
    public static IEnumerator purchaseGoogleProducts( this DatabaseManager dbm
                                                    , string productId
                                                    , string token
                                                    , string transactionId
                                                    , int depositId
                                                    , System.Action<bool> isSuccess
                                                    )
    {
        var cmd = new DBCpurchaseGoogleProducts(dbm, productId, token, transactionId, depositId);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
        // On failure, the confirm dialog coroutine runs to its end before isSuccess is called, so
        // the callback receives false only after that dialog coroutine finishes.
        if (!cmd.result.isSuccess)
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(cmd.getErrorMessage(), string.Empty));
        }
        isSuccess(cmd.result.isSuccess);
    }

}
