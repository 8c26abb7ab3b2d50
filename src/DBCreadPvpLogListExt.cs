using System.Collections;

[APItype.RequestingData]
public static class DBCreadPvpLogListExt
{
    /// <summary>
    /// Loads the PvP and arena battle logs into the DatabaseManager log lists.
    /// </summary>
    public static IEnumerator readPvpLogList(this DatabaseManager dbm)
    {
        DBCreadPvpLogList readPvpLogList = new DBCreadPvpLogList(dbm);
        dbm.commandQueue.push(readPvpLogList);
        while (readPvpLogList.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
    }
}
