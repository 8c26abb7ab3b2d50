/// <summary>
/// Command for TribalAction/harvestDailyIncome that carries no request data, at priority 100.
/// </summary>
public class DBCharvestDailyIncome : DBCommandBase
{
    public DBCharvestDailyIncome(DatabaseManager dbm) : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "TribalAction/harvestDailyIncome";
        this.apiDebugCode = "THDI";
    }


}
