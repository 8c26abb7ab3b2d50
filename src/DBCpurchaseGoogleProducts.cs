/// <summary>
/// Command for CashflowAction/purchaseGoogleProducts at priority 100. It carries the product id,
/// token and transaction id as given, plus depositId converted to its decimal string, so 12 becomes
/// "12".
/// </summary>
public class DBCpurchaseGoogleProducts : DBCommandBase
{
    public DBCpurchaseGoogleProducts( DatabaseManager dbm
                                    , string productId
                                    , string token
                                    , string transactionId
                                    , int depositId
                                    ) : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "CashflowAction/purchaseGoogleProducts";
        this.apiDebugCode = "PCGP";
        this.data["productId"] = productId;
        this.data["token"] = token;
        this.data["transactionId"] = transactionId;
        this.data["depositId"] = depositId.ToString();
    }


}
