/*
 * Queues a DBCharvestDailyIncome and polls once per frame until it is completed. A failed result
 * is shown in a confirm dialog, which is awaited before isSuccess receives the outcome.
 */
using System.Collections;

[ APItype.InformServerWithACK ]
public static class DBCharvestDailyIncomeExt
{
    public static IEnumerator harvestDailyIncome(this DatabaseManager dbm
                                                    , System.Action<bool> isSuccess
                                                    )
    {
        var cmd = new DBCharvestDailyIncome(dbm);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
        if (!cmd.result.isSuccess)
        {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(cmd.getErrorMessage(), string.Empty));
        }
        isSuccess(cmd.result.isSuccess);
    }

}
