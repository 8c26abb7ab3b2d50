/// <summary>
/// Maps a guild level lv to the exp it requires, read from "lv" and "requireExp" with -1 fallbacks;
/// the private setters leave init as the only writer.
/// </summary>
[System.Serializable]
public class GuildExpLimit
{
    public GuildExpLimit()
    {
    }

    public GuildExpLimit(int lv, int requireExp)
    {
        init(lv, requireExp);
    }

    public GuildExpLimit(LitJson.JsonData json)
    {
        init(LitJson.JsonToValue.Int(json, "lv", -1), LitJson.JsonToValue.Int(json, "requireExp", -1));
    }

    public int lv { get; private set; }

    public int requireExp { get; private set; }

    private void init(int lv, int requireExp)
    {
        this.lv = lv;
        this.requireExp = requireExp;
    }
}
