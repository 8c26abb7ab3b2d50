using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCreceiveTaskGiftExt
{
    /// <summary>
    /// Claims a finished mission's reward on the server. A failure shows the server's message.
    /// </summary>
    public static IEnumerator receiveTaskGift(this DatabaseManager dbm, int taskID)
    {
        DBCreceiveTaskGift cmd = new DBCreceiveTaskGift(dbm, taskID);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
            yield return null;
        if (!cmd.result.isSuccess)
        {
            SystemDialog.hideConnectingSplash();
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(cmd.getErrorMessage(), string.Empty));
        }
    }
}

/// <summary>
/// 【領取任務獎勵】 TaskAction/receiveTaskGift with the claimed taskId.
/// </summary>
public class DBCreceiveTaskGift : DBCommandBase
{
    public DBCreceiveTaskGift(DatabaseManager dbm, int taskID)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "TaskAction/receiveTaskGift";
        apiDebugCode = "RCTG";
        data["taskId"] = taskID;
    }
}
