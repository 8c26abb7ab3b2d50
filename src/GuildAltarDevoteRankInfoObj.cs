/*
 * Holds guild altar devotion data. GuildAltarDevoteMemberRecordList ties a member ID to a list of
 * GuildAltarDevoteRecordElements, each an sn and amount pair; GuildAltarDevoteItemInfoObject adds
 * an item ID and limit to an sn and amount, and GuildAltarRankInfoObject holds a member name with
 * counts per star grade, filled by assigning its fields directly.
 */
using System.Collections.Generic;

/// <summary>
/// Guild altar devote member record.
/// </summary>
public class GuildAltarDevoteMemberRecordList
{
    public int memberId;
    public List<GuildAltarDevoteRecordElements> recordList;

    public GuildAltarDevoteMemberRecordList(int memberId, List<GuildAltarDevoteRecordElements> recordList)
    {
        init(memberId, recordList);
    }

    public GuildAltarDevoteMemberRecordList(LitJson.JsonData json)
    {
        var tmpString = string.Empty;
        // The list is built even without "recordList", so recordList is empty, not null, for JSON
        // input.
        var tmpRecordList = new List<GuildAltarDevoteRecordElements>();
        tmpString = "recordList";
        if (((System.Collections.IDictionary)json).Contains(tmpString))
        {
            for (int i = 0; i < json[tmpString].Count; ++i)
            {
                // Each entry is read inline with -1 fallbacks, from the same keys
                // GuildAltarDevoteRecordElements(JsonData) reads.
                var tmpSn = LitJson.JsonToValue.Int(json[tmpString][i], "sn", -1);
                var tmpAmount = LitJson.JsonToValue.Int(json[tmpString][i], "amount", -1);
                tmpRecordList.Add(new GuildAltarDevoteRecordElements(tmpSn, tmpAmount));
            }
        }
        init(LitJson.JsonToValue.Int(json, "memberId", -1), tmpRecordList);
    }

    private void init(int memberId, List<GuildAltarDevoteRecordElements> recordList)
    {
        this.memberId = memberId;
        // Stores the caller's list itself, so later changes to that list show up here; the value
        // constructor may store null.
        this.recordList = recordList;
    }
}

/// <summary>
/// 目前祭台界界捐獻紀錄.
/// </summary>
public class GuildAltarDevoteRecordElements
{
    public int sn;
    public int amount;

    public GuildAltarDevoteRecordElements(int sn, int amount)
    {
        init(sn, amount);
    }

    public GuildAltarDevoteRecordElements(LitJson.JsonData json)
    {
        init(LitJson.JsonToValue.Int(json, "sn", -1), LitJson.JsonToValue.Int(json, "amount", -1));
    }

    private void init(int sn, int amount)
    {
        this.sn = sn;
        this.amount = amount;
    }
}

public class GuildAltarDevoteItemInfoObject
{
    public int sn;
    public int itemId;
    public int amount;
    public int limit;

    public GuildAltarDevoteItemInfoObject(int sn,int itemId,int amount,int limit)
    {
        this.sn = sn;
        this.itemId = itemId;
        this.amount = amount;
        this.limit = limit;
    }
}

public class GuildAltarRankInfoObject
{
    public string memberName;
    public int fiveStars;
    public int fourStars;
    public int threeStars;
    public int twoStars;
    public int oneStar;

    /// <summary>
    /// All fields keep their defaults: a null name and zero star counts.
    /// </summary>
    public GuildAltarRankInfoObject()
    {

    }
}
