/*
 * Queues an iOS purchase command and holds the calling coroutine, checking once per frame, until
 * the command's status is completed; it then reports the result.
 */
using System.Collections;
using UnityEngine;

[ APItype.InformServerWithACK ]
public static class DBCpurchaseIOSProductsExt
{
    public static IEnumerator purchaseIOSProducts( this DatabaseManager dbm
                                                    , string productId
                                                    , string receiptData
                                                    , string transactionId
                                                    , int depositId
                                                    , System.Action<bool> isSuccess)
    {
        var cmd = new DBCpurchaseIOSProducts(dbm, productId, receiptData, transactionId, depositId);
        dbm.commandQueue.push(cmd);
        while(cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
        // A failed purchase is reported twice: first as the command's error text in a confirm
        // dialog, then as false to isSuccess.
        if (!cmd.result.isSuccess)
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(cmd.getErrorMessage(), string.Empty));
        }
        isSuccess(cmd.result.isSuccess);
    }
}
