/*
 * Parses one arena member's public profile from a JSON object into plain fields. The JSON
 * constructor reads each key with a fallback of -1, an empty string or false, builds the nested
 * name object separately, and passes everything through init. The parameterless constructor keeps
 * only the field initialisers.
 */
using System;

using LitJson;

/// <summary>
/// 競技場成員資訊類別
/// </summary>
public class ArenaMemberInfoObject
{
    /// <summary>
    /// 成員ID
    /// </summary>
    public int memberId;

    /// <summary>
    /// 顯示ID
    /// </summary>
    public int showId;

    /// <summary>
    /// 成員名稱資訊
    /// </summary>
    public MemberNameInfoObject memberNameInfoObject = new MemberNameInfoObject();

    /// <summary>
    /// 部族等級
    /// </summary>
    public int tribalLevel;

    /// <summary>
    /// 排名
    /// </summary>
    public int arenaRank;

    /// <summary>
    /// 國家名
    /// </summary>
    public string countryName;

    /// <summary>
    /// 部族名稱
    /// </summary>
    public string bandName;

    /// <summary>
    /// 部族短名稱
    /// </summary>
    public string bandShortName;

    /// <summary>
    /// Facebook 名稱
    /// </summary>
    public string fbName;

    /// <summary>
    /// 頭像(圖片編號)
    /// </summary>
    public string img;

    /// <summary>
    /// 是否為 FB 好友
    /// </summary>
    public bool fbFriend;

    /// <summary>
    /// Leaves the numbers at 0, the strings null and memberNameInfoObject as the fresh empty
    /// MemberNameInfoObject from its initialiser.
    /// </summary>
    public ArenaMemberInfoObject()
    { }

    /// <summary>
    /// 單一排行節點
    /// </summary>
    /// <param name="data"> data is json string 
    ///    <returns>
    ///        <br> "memberId":                 int,        成員ID </br>
    ///        <br> "showId":                   int,        顯示ID </br>
    ///        <br> "memberNameInfo":           JsonData,   成員名稱 </br>
    ///        <br> "tribalLevel":              int,        部族等級 </br>
    ///        <br> "arenaRank":                int,        排名</br>
    ///        <br> "countryName":              string,     國家名 </br>
    ///        <br> "bandName":                 string,     部族名稱 </br>
    ///        <br> "bandShortName":            string,     部族短名稱 </br>
    ///        <br> "fbName":                   string,     Facebook 名稱 </br>
    ///        <br> "img":                      string,     頭像(圖片編號) </br>
    ///        <br> "fbFriend":                 bool,       是否為 FB 好友 </br>
    /// </returns>
    /// </param>
    public ArenaMemberInfoObject(JsonData data)
    {
        // The key is checked first so that indexing never touches a missing memberNameInfo entry.
        // The null test also covers a key that is present with a null value.
        JsonData memberNameInfoObj = data.Keys.Contains("memberNameInfo") ? data["memberNameInfo"] : null;
        // Falls back to an empty name object, so memberNameInfoObject is never null after this
        // constructor.
        MemberNameInfoObject nameObject = memberNameInfoObj != null ? new MemberNameInfoObject(memberNameInfoObj) : new MemberNameInfoObject();

        // The argument order must match init's parameter list exactly. Adjacent parameters share
        // types (two pairs of ints and five strings in a row), so a swap would still compile.
        init(LitJson.JsonToValue.Int(data, "memberId", -1),
            LitJson.JsonToValue.Int(data, "showId", -1),
            nameObject,
            LitJson.JsonToValue.Int(data, "tribalLevel", -1),
            LitJson.JsonToValue.Int(data, "arenaRank", -1),
            LitJson.JsonToValue.String(data, "countryName", string.Empty),
            LitJson.JsonToValue.String(data, "bandName", string.Empty),
            LitJson.JsonToValue.String(data, "bandShortName", string.Empty),
            LitJson.JsonToValue.String(data, "fbName", string.Empty),
            LitJson.JsonToValue.String(data, "img", string.Empty),
            LitJson.JsonToValue.Bool(data, "fbFriend", false));
    }

    /// <summary>
    /// Assigns every field, replacing the initialiser's name object with the one passed in.
    /// </summary>
    private void init(int memberId, int showId, MemberNameInfoObject memberNameInfoObject, int tribalLevel, int arenaRank, string countryName, string bandName, string bandShortName, string fbName, string img, bool fbFriend)
    {
        this.memberId = memberId;
        this.showId = showId;
        this.memberNameInfoObject = memberNameInfoObject;
        this.tribalLevel = tribalLevel;
        this.arenaRank = arenaRank;
        this.countryName = countryName;
        this.bandName = bandName;
        this.bandShortName = bandShortName;
        this.fbName = fbName;
        this.img = img;
        this.fbFriend = fbFriend;
    }
}
