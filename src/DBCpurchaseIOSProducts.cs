/// <summary>
/// Command for CashflowAction/purchaseIOSProducts at priority 100. The receipt goes under the
/// hyphenated key "receipt-data", depositId is sent as a string, and the other arguments go under
/// their own names.
/// </summary>
public class DBCpurchaseIOSProducts : DBCommandBase
{
    public DBCpurchaseIOSProducts( DatabaseManager dbm
                                    , string productId
                                    , string receiptData
                                    , string transactionId
                                    , int depositId) : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "CashflowAction/purchaseIOSProducts";
        this.apiDebugCode = "PCIP";
        this.data["productId"] = productId;
        this.data["receipt-data"] = receiptData;
        this.data["transactionId"] = transactionId;
        this.data["depositId"] = depositId.ToString();
    }


}
