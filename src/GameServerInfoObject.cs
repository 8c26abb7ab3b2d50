/*
 * Holds one game server entry: a shown ID, a real ID, a status code, a name and a host URL, set
 * through init from values or from JSON.
 */
using LitJson;

[System.Serializable]
public class GameServerInfoObject
{
    public int showId;
    public int realId;
    public int status;
    public string name;
    public string hostUrl;

    public GameServerInfoObject()
    {
    }

    public GameServerInfoObject(int showId, int realId, int status, string name, string hostUrl)
    {
        init(showId, realId, status, name, hostUrl);
    }

    public GameServerInfoObject(JsonData json)
    {
        // Missing ints fall back to -1 and missing strings to the empty string.
        init(LitJson.JsonToValue.Int(json, "showId", -1), LitJson.JsonToValue.Int(json, "realId", -1), LitJson.JsonToValue.Int(json, "status", -1), LitJson.JsonToValue.String(json, "name", string.Empty), LitJson.JsonToValue.String(json, "hostUrl", string.Empty));
    }

    private void init(int showId, int realId, int status, string name, string hostUrl)
    {
        this.showId = showId;
        this.realId = realId;
        this.status = status;
        this.name = name;
        this.hostUrl = hostUrl;
    }
}
