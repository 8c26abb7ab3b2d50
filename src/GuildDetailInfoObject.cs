/*
 * Holds a guild's detail view: inner and outer bulletins, skill entries and member entries. The
 * JSON constructor turns the "clansMans" and "bandSkillList" arrays into member and skill objects,
 * and init appends them to the lists created by the field initializers. idType looks up the
 * current user's member type among those members.
 */
using System.Collections.Generic;

[System.Serializable]
public class GuildDetailInfoObject
{
    public string bulletin;
    public string outerBulletin;
    public List<GuildDetailSkillInfoObject> skillInfo = new List<GuildDetailSkillInfoObject>();
    public List<GuildMemberInfoObject> members = new List<GuildMemberInfoObject>();

    public GuildDetailInfoObject()
    {
    }

    public GuildDetailInfoObject(string bulletin, string outerBulletin, GuildMemberInfoObject[] members, GuildDetailSkillInfoObject[] skillInfo)
    {
        init(bulletin, outerBulletin, members, skillInfo);
    }

    public GuildDetailInfoObject(LitJson.JsonData json)
    {
        int index;
        GuildMemberInfoObject[] guildMemberInfoObjectArray;
        // A missing array key gives an empty array, so each list ends empty rather than null.
        if (((System.Collections.IDictionary)json).Contains("clansMans"))
        {
            guildMemberInfoObjectArray = new GuildMemberInfoObject[json["clansMans"].Count];
            for (index = 0; index < json["clansMans"].Count; ++index)
                guildMemberInfoObjectArray[index] = new GuildMemberInfoObject(json["clansMans"][index]);
        }
        else
            guildMemberInfoObjectArray = new GuildMemberInfoObject[0];
        GuildDetailSkillInfoObject[] guildDetailSkillInfoObjectArray;
        if (((System.Collections.IDictionary)json).Contains("bandSkillList"))
        {
            guildDetailSkillInfoObjectArray = new GuildDetailSkillInfoObject[json["bandSkillList"].Count];
            for (index = 0; index < json["bandSkillList"].Count; ++index)
                guildDetailSkillInfoObjectArray[index] = new GuildDetailSkillInfoObject(json["bandSkillList"][index]);
        }
        else
            guildDetailSkillInfoObjectArray = new GuildDetailSkillInfoObject[0];
        init(LitJson.JsonToValue.String(json, "bulletin", string.Empty), LitJson.JsonToValue.String(json, "outerBulletin", string.Empty), guildMemberInfoObjectArray, guildDetailSkillInfoObjectArray);
    }

    /// <summary>
    /// Finds the member whose memberId matches DatabaseManager.getRuntime().userInfo.memberId and
    /// returns its type; when no member matches, Find returns null and reading type throws
    /// NullReferenceException.
    /// </summary>
    public int idType
    {
        get
        {
            return members.Find(x => x.memberId == DatabaseManager.getRuntime().userInfo.memberId).type;
        }
    }

    private void init(string bulletin, string outerBulletin, GuildMemberInfoObject[] members, GuildDetailSkillInfoObject[] skillInfo)
    {
        this.bulletin = bulletin;
        this.outerBulletin = outerBulletin;
        // Appends rather than replaces; a null array from the value constructor makes AddRange
        // throw ArgumentNullException.
        this.members.AddRange(members);
        this.skillInfo.AddRange(skillInfo);
    }
}
