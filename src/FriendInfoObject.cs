/// <summary>
/// Holds a friend's profile: IDs, country, level, totem, name info, guild names, FB fields, rank
/// and clover timestamps. Every constructor ends in init, which overwrites all seventeen fields;
/// the parameterless constructor only creates an empty nameInfo, and the value and JSON
/// constructors chain to it first so nameInfo is set before init runs.
/// </summary>
[System.Serializable]
public class FriendInfoObject
{
    public int memberId;
    public int showId;
    public int country;
    public int tribalLevel;
    public int totemId;
    public MemberNameInfoObject nameInfo;
    public string countryName;
    public bool isFbFriend;
    public string guildName;
    public string guildShortName;
    public long lastConnectionTime;
    public int rank;
    public string fbId;
    public string fbName;
    public string fbImageURL;
    public long lastSendCloverTime;
    public long lastAskCloverTime;

    public FriendInfoObject()
    {
        // Gives name a non-null nameInfo to read from even when no data is loaded.
        nameInfo = new MemberNameInfoObject();
    }

    public FriendInfoObject(int memberId, int showId, int country, int tribalLevel, int totemId, MemberNameInfoObject nameInfo, string countryName, bool isFbFriend, string guildName, string guildShortname, long lastConnectionTime, int rank, string fbId, string fbName, string fbImageURL, long lastSendCloverTime, long lastAskCloverTime) : this()
    {
        init(memberId, showId, country, tribalLevel, totemId, nameInfo, countryName, isFbFriend, guildName, guildShortname, lastConnectionTime, rank, fbId, fbName, fbImageURL, lastSendCloverTime, lastAskCloverTime);
    }

    public FriendInfoObject(LitJson.JsonData json) : this()
    {
        // Starts from the empty nameInfo made by this(), replacing it only when "memberNameInfo"
        // exists.
        var i = nameInfo;
        if (((System.Collections.IDictionary)json).Contains("memberNameInfo"))
            i = new MemberNameInfoObject(json["memberNameInfo"]);
        // Country falls back to 1 where the other ints fall back to -1, and times to -1L. The JSON
        // keys differ from the fields: "totem" fills totemId, "bandName" and "bandShortName" fill
        // the guild names, "fbFriend" fills isFbFriend and "img" fills fbImageURL.
        init(LitJson.JsonToValue.Int(json, "memberId", -1), LitJson.JsonToValue.Int(json, "showId", -1), LitJson.JsonToValue.Int(json, "country", 1), LitJson.JsonToValue.Int(json, "tribalLevel", -1), LitJson.JsonToValue.Int(json, "totem", -1), i, LitJson.JsonToValue.String(json, "countryName", string.Empty), LitJson.JsonToValue.Bool(json, "fbFriend", false), LitJson.JsonToValue.String(json, "bandName", string.Empty), LitJson.JsonToValue.String(json, "bandShortName", string.Empty), LitJson.JsonToValue.Long(json, "lastConnectionTime", -1L), LitJson.JsonToValue.Int(json, "rank", -1), LitJson.JsonToValue.String(json, "fbId", string.Empty), LitJson.JsonToValue.String(json, "fbName", string.Empty), LitJson.JsonToValue.String(json, "img", string.Empty), LitJson.JsonToValue.Long(json, "lastSendCloverTime", -1L), LitJson.JsonToValue.Long(json, "lastAskCloverTime", -1L));
    }

    /// <summary>
    /// Copies every field of op through init without chaining this(), so nameInfo comes only from
    /// op; op must not be null.
    /// </summary>
    public FriendInfoObject(FriendInfoObject op)
    {
        init(op.memberId, op.showId, op.country, op.tribalLevel, op.totemId, op.nameInfo, op.countryName, op.isFbFriend, op.guildName, op.guildShortName, op.lastConnectionTime, op.rank, op.fbId, op.fbName, op.fbImageURL, op.lastSendCloverTime, op.lastAskCloverTime);
    }

    /// <summary>
    /// Reads nameInfo.name, so nameInfo must be non-null whenever this is read.
    /// </summary>
    public string name
    {
        get
        {
            return nameInfo.name;
        }
    }

    /// <summary>
    /// Assigns parameters to fields one to one; nameInfo is stored as passed, replacing the default
    /// one.
    /// </summary>
    private void init(int memberId, int showId, int country, int tribalLevel, int totemId, MemberNameInfoObject nameInfo, string countryName, bool isFbFriend, string guildName, string guildShortname, long lastConnectionTime, int rank, string fbId, string fbName, string fbImageURL, long lastSendCloverTime, long lastAskCloverTime)
    {
        this.memberId = memberId;
        this.showId = showId;
        this.country = country;
        this.tribalLevel = tribalLevel;
        this.totemId = totemId;
        this.nameInfo = nameInfo;
        this.countryName = countryName;
        this.isFbFriend = isFbFriend;
        this.guildName = guildName;
        guildShortName = guildShortname;
        this.lastConnectionTime = lastConnectionTime;
        this.rank = rank;
        this.fbId = fbId;
        this.fbName = fbName;
        this.fbImageURL = fbImageURL;
        this.lastSendCloverTime = lastSendCloverTime;
        this.lastAskCloverTime = lastAskCloverTime;
    }
}
