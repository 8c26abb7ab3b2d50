/// <summary>
/// Holds one guild skill entry: an id, its exp and a recommend flag.
/// </summary>
[System.Serializable]
public class GuildDetailSkillInfoObject
{
    public int id;
    public int exp;
    public bool recommend;

    public GuildDetailSkillInfoObject(int id, int exp, bool recommend)
    {
        init(id, exp, recommend);
    }

    public GuildDetailSkillInfoObject(LitJson.JsonData json)
    {
        // Unlike id, which falls back to -1, a missing exp reads as 0 and recommend as false.
        init(LitJson.JsonToValue.Int(json, "id", -1), LitJson.JsonToValue.Int(json, "exp", 0), LitJson.JsonToValue.Bool(json, "recommend", false));
    }

    private void init(int id, int exp, bool recommend)
    {
        this.id = id;
        this.exp = exp;
        this.recommend = recommend;
    }
}
