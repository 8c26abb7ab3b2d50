/// <summary>
/// Pairs a type code with an amount; the JSON constructor reads "type" and "amount" with -1 as
/// fallback, and the parameterless one leaves both zero.
/// </summary>
public class FBShareInfoObject
{
    public int type;
    public int amount;

    public FBShareInfoObject()
    {
    }

    public FBShareInfoObject(int type, int amount)
    {
        init(type, amount);
    }

    public FBShareInfoObject(LitJson.JsonData json)
    {
        init(LitJson.JsonToValue.Int(json, "type", -1), LitJson.JsonToValue.Int(json, "amount", -1));
    }

    private void init(int type, int amount)
    {
        this.type = type;
        this.amount = amount;
    }
}
