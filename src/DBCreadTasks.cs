using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCreadTasksExt
{
    /// <summary>
    /// Reads the player's mission rows into the mission center. A failure shows the server's
    /// message and leaves the rows as they were.
    /// </summary>
    public static IEnumerator readTasks(this DatabaseManager dbm, MissionCenter missionCenter)
    {
        DBCreadTasks cmd = new DBCreadTasks(dbm, missionCenter, false);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
            yield return null;
        if (!cmd.result.isSuccess)
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(cmd.getErrorMessage(), string.Empty));
    }

    /// <summary>
    /// Reads the seven-day (newbie) mission rows; only the newbie rows of the mission center are
    /// replaced.
    /// </summary>
    public static IEnumerator read7DayTasks(this DatabaseManager dbm, MissionCenter missionCenter)
    {
        DBCreadTasks cmd = new DBCreadTasks(dbm, missionCenter, true);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
            yield return null;
        if (!cmd.result.isSuccess)
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(cmd.getErrorMessage(), string.Empty));
    }
}

/// <summary>
/// 【讀取任務】 TaskAction/readTasks, or TaskAction/read7DayTasks for the newbie rows. The reply's
/// "tasks" array replaces the rows.
/// </summary>
public class DBCreadTasks : DBCommandBase
{
    private MissionCenter missionCenter;
    private bool newbieOnly;

    public DBCreadTasks(DatabaseManager dbm, MissionCenter missionCenter, bool newbieOnly)
        : base(dbm)
    {
        this.missionCenter = missionCenter;
        this.newbieOnly = newbieOnly;
        priority = 100;
        targetAPI = newbieOnly ? "TaskAction/read7DayTasks" : "TaskAction/readTasks";
        apiDebugCode = newbieOnly ? "RD7T" : "RDTK";
    }

    public override IEnumerator execute()
    {
        executing = Status.executing;
        yield return dbm.StartCoroutine(send());
        if (result.isSuccess && result.data != null && result.data.IsObject && result.data.Keys.Contains("tasks"))
        {
            dbm.setMissions(missionCenter, result.data["tasks"], newbieOnly);
        }
        executing = Status.completed;
    }
}
