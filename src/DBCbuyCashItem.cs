/// <summary>
/// Command for CashflowAction/soulGemToCoin that sends the given itemId in its request data at
/// priority 100.
/// </summary>
public class DBCbuyCashItem : DBCommandBase
{
    public DBCbuyCashItem( DatabaseManager dbm
                           , string itemId) :base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "CashflowAction/soulGemToCoin";
        this.apiDebugCode = "BYCN";
        this.data["itemId"] = itemId;
    }


}
