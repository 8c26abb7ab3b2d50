/*
 * Holds a member's display name together with a plus flag and the member's last ranking place, and
 * turns them into a colored rich text name. The name property wraps nameStr in a color tag, taking
 * the colors from the DatabaseManager runtime cached in a static field. Equality and hashing both
 * go through that decorated name.
 */
using System;
using UnityEngine;
using LitJson;

[Serializable]
public class MemberNameInfoObject
{

    public string nameStr;
    public bool isPuls;
    public int lastRankStanding;

    /// <summary>
    /// A last place of 999999 is not 1, so the member is not treated as king.
    /// </summary>
    public MemberNameInfoObject() : this(string.Empty, false, 999999)
    {
    }

    public MemberNameInfoObject(string nameStr, bool isPuls = false, int lastRankStanding = 999999)
    {
        init(nameStr, isPuls, lastRankStanding);
    }

    public MemberNameInfoObject(JsonData json)
    {
        // Here a missing "lastRankStanding" gives -1, not the 999999 the other constructors use.
        init(JsonToValue.String(json, "name", string.Empty), JsonToValue.Bool(json, "plus", false), JsonToValue.Int(json, "lastRankStanding", -1));
    }

    public MemberNameInfoObject(MemberNameInfoObject op)
    {
        init(op.nameStr, op.isPuls, op.lastRankStanding);
    }

    private void init(string nameStr, bool isPuls, int lastRankStanding)
    {
        this.nameStr = nameStr;
        this.isPuls = isPuls;
        this.lastRankStanding = lastRankStanding;
    }

    public static bool operator ==(MemberNameInfoObject op1, MemberNameInfoObject op2)
    {
        return op1.Equals(op2);
    }

    public static bool operator !=(MemberNameInfoObject op1, MemberNameInfoObject op2)
    {
        return !op1.Equals(op2);
    }

    /// <summary>
    /// A non-null o must be a MemberNameInfoObject, otherwise the cast throws InvalidCastException.
    /// </summary>
    public override bool Equals(object o)
    {
        if (o == null)
            return false;
        // Compares the decorated names, so two objects with the same nameStr but a different plus
        // or king state are not equal.
        return name.Equals(((MemberNameInfoObject)o).name);
    }

    public override int GetHashCode()
    {
        return name.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("[MemberNameInfoObject] name={0}, isPlus={1}, lastRankStanding={2}", nameStr, isPuls, lastRankStanding);
    }

    public JsonData ToObject()
    {
        JsonData data = new JsonData();
        data["name"] = nameStr;
        data["plus"] = isPuls;
        data["lastRankStanding"] = lastRankStanding;
        return data;
    }

    public string name
    {
        get
        {
            // A nameStr that already carries a color tag is returned untouched, so it is never
            // wrapped twice.
            if (nameStr.StartsWith("<color=#"))
                return nameStr;

            // King status takes precedence: a member who is both king and plus gets the ranking
            // reward color.
            if (isKing)
                return string.Format("<color=#{0}>{1}</color>", standingRewardColor, nameStr);
            else if (isPuls)
                return string.Format("<color=#{0}>{1}</color>", plusColorCode, nameStr);
            else
                return nameStr;
        }
    }

    public bool isKing
    {
        get
        {
            return lastRankStanding == 1;
        }
    }

    /// <summary>
    /// Filled on the first color lookup. It stays null while getRuntime returns null, so later
    /// calls try again.
    /// </summary>
    private static DatabaseManager dbm;

    private static string plusColorCode
    {
        get
        {
            if (dbm == null)
                dbm = DatabaseManager.getRuntime();
            // Falls back to a fixed color code when no runtime is available.
            return dbm != null ? dbm.plusMemberNameColor : "ff6b02ff";
        }
    }

    private static string standingRewardColor
    {
        get
        {
            if (dbm == null)
                dbm = DatabaseManager.getRuntime();
            return dbm != null ? dbm.rankStandingRewardNameColor : "ffbb00ff";
        }
    }
}
