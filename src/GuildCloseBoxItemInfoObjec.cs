/// <summary>
/// Pairs a dino ID with an amount; the JSON constructor reads "dinoId" and "amount", falling back
/// to -1 for each.
/// </summary>
public class GuildCloseBoxItemInfoObjec
{
    public int dinoId;
    public int amount;

    public GuildCloseBoxItemInfoObjec(int dinoId, int amount)
    {
        init(dinoId, amount);
    }

    public GuildCloseBoxItemInfoObjec(LitJson.JsonData json)
    {
        init(LitJson.JsonToValue.Int(json, "dinoId", -1), LitJson.JsonToValue.Int(json, "amount", -1));
    }

    private void init(int dinoId, int amount)
    {
        this.dinoId = dinoId;
        this.amount = amount;
    }
}
