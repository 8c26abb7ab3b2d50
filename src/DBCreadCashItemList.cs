/*
 * Command that reads the cash item list for one shop platform. It sends the platform as its int
 * value and keeps the enum for parsing the reply.
 */
using System.Collections;

public class DBCreadCashItemList : DBCommandBase
{
    private Shop.GroupId platform;
    public DBCreadCashItemList( DatabaseManager dbm
                                  , Shop.GroupId platform
                                 ) : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "CashflowAction/readItemList";
        this.apiDebugCode = "RDIL";
        data["platform"] = (int)platform;
        this.platform = platform;
    }

    /// <summary>
    /// After send finishes, the shop parses the returned data for this platform, but only on
    /// success. The status becomes completed either way, so waiting coroutines stop polling.
    /// </summary>
    public override IEnumerator execute()
    {
        this.executing = DBCommandBase.Status.executing;
        yield return dbm.StartCoroutine(this.send());
        if (this.result.isSuccess)
			this.dbm.shop.parseCashItemList(this.result.data,this.platform);
		this.executing = Status.completed;
	}
}
