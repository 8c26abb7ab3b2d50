/*
 * Reads deposits from MessageAction/readDeposits and, on success, rebuilds the shop's store events
 * and member cash info from the reply.
 */
using System.Collections;

public class DBCreadDeposits : DBCommandBase
{
	public DBCreadDeposits(DatabaseManager dbm) : base(dbm)
	{
		this.priority = 100;
		this.targetAPI = "MessageAction/readDeposits";
		this.apiDebugCode = "RSEP";
	}

	public override IEnumerator execute()
	{
		this.executing = DBCommandBase.Status.executing;
		yield return this.dbm.StartCoroutine(this.send());
		if (this.result.isSuccess)
        {
			// The list is cleared only on success, so a failed read leaves the previous events in
			// place; each entry of data["deposit"] becomes one event object.
			this.dbm.shop.storeEvents.Clear();
            for (int i = 0; i < result.data["deposit"].Count; i++)
            {
				this.dbm.shop.storeEvents.Add(new StoreEventDynamicInfoObejct(this.result.data["deposit"][i]));
			}
			this.dbm.shop.parseMemberCashInfo(this.result.data);
		}
		this.executing = DBCommandBase.Status.completed;
        yield break;
	}
}
