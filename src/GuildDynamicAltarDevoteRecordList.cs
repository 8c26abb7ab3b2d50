/*
 * Parses a guild's altar devotion records from one JSON object into two lists: per-member records
 * from "altarDevoteMemberRecordList", each a memberId with its own "recordList" of sn/amount
 * pairs, and guild-wide sn/amount pairs from "altarDevoteBandRecordList". Entries are read inline
 * and built with the value constructors, then init stores both lists.
 */
using System.Collections.Generic;

[System.Serializable]
public class GuildDynamicAltarDevoteRecordList
{
    //個人紀錄
    public List<GuildAltarDevoteMemberRecordList> memberRecordList;
    //界界紀錄
    public List<GuildAltarDevoteRecordElements> guildRecordList;

    public GuildDynamicAltarDevoteRecordList(LitJson.JsonData json)
    {
        var tmpString = string.Empty;
        // Both lists are created up front, so a missing key leaves an empty list rather than null.
        var tmpMemberRecordList = new List<GuildAltarDevoteMemberRecordList>();
        tmpString = "altarDevoteMemberRecordList";
        if (((System.Collections.IDictionary)json).Contains(tmpString))
        {
            for (int i = 0; i < json[tmpString].Count; ++i)
            {
                // memberId falls back to -1 when absent.
                var tmpMemberId = LitJson.JsonToValue.Int(json[tmpString][i], "memberId", -1);
                var tmpRecordList = new List<GuildAltarDevoteRecordElements>();
                // A member entry with no "recordList" is still added, with an empty record list.
                if (((System.Collections.IDictionary)json[tmpString][i]).Contains("recordList"))
                {
                    for (int j = 0; j < json[tmpString][i]["recordList"].Count; ++j)
                    {
                        var tmpSn = LitJson.JsonToValue.Int(json[tmpString][i]["recordList"][j], "sn", -1);
                        var tmpAmount = LitJson.JsonToValue.Int(json[tmpString][i]["recordList"][j], "amount", -1);
                        tmpRecordList.Add(new GuildAltarDevoteRecordElements(tmpSn, tmpAmount));
                    }
                }
                tmpMemberRecordList.Add(new GuildAltarDevoteMemberRecordList(tmpMemberId, tmpRecordList));
            }
        }
        var tmpGuildRecordList = new List<GuildAltarDevoteRecordElements>();
        tmpString = "altarDevoteBandRecordList";
        if (((System.Collections.IDictionary)json).Contains(tmpString))
        {
            for (int i = 0; i < json[tmpString].Count; ++i)
            {
                // Same sn/amount parsing as the member records, with -1 fallbacks.
                var tmpSn = LitJson.JsonToValue.Int(json[tmpString][i], "sn", -1);
                var tmpAmount = LitJson.JsonToValue.Int(json[tmpString][i], "amount", -1);
                tmpGuildRecordList.Add(new GuildAltarDevoteRecordElements(tmpSn, tmpAmount));
            }
        }
        // Stores the freshly built lists directly, without copying.
        init(tmpMemberRecordList,tmpGuildRecordList);
    }

    private void init(List<GuildAltarDevoteMemberRecordList> recordList,List<GuildAltarDevoteRecordElements> guildRecordList)
    {
        this.memberRecordList = recordList;
        this.guildRecordList = guildRecordList;
    }
}
