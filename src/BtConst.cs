/*
 * Holds battle-rule helpers used by the buff and event code: element relations and damage rates,
 * target lookup, reference values, random numbers and forgiving parsing of loosely typed
 * configuration values. A lazily created singleton carries an injected IAgent and two scratch
 * lists, and the static helpers reach both through getRuntime. setAgent must run before lookups
 * return anything useful. Without an agent they give null, zero or an empty list, and Random falls
 * back to Unity's generator. The lists returned by FindSenderTargets and FindKeeperTargets are the
 * scratch lists themselves, cleared and refilled by the next call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BtConst
{
    public const string None = "None";

    public const string Positive = "Positive";
    public const string Negative = "Negative";

    /// <summary>
    /// Element names are compared as plain strings; ElementOrigin and ElementIgnore make
    /// CheckElementRelation report no relation.
    /// </summary>
    public const string ElementNone = "ElementNone";
    public const string ElementFire = "ElementFire";
    public const string ElementWater = "ElementWater";
    public const string ElementWood = "ElementWood";
    public const string ElementIgnore = "ElementIgnore";
    public const string ElementOrigin = "ElementOrigin";

    /// <summary>
    /// The bridge to the game: it maps between actors, event senders and buff keepers, fills target
    /// lists, supplies reference values and produces random numbers.
    /// </summary>
    public interface IAgent
    {
        BtEvent.ISender actorToSender(BtBuffKeeper.IActor actor);
        BtBuffKeeper actorToKeeper(BtBuffKeeper.IActor actor);

        BtBuffKeeper.IActor senderToActor(BtEvent.ISender sender);
        BtBuffKeeper senderToKeeper(BtEvent.ISender sender);

        void findSenderTargets(enumTarget target, BtBuffKeeper.IActor firstPerson, List<BtEvent.ISender> resultList);
        void findKeeperTargets(enumTarget target, BtBuffKeeper.IActor firstPerson, List<BtBuffKeeper> resultList);

        float getReferenceValue(BtBuffKeeper.IActor actor, enumRefArg refArg);

        float random(float min, float max);
        int random(int min, int max);
    }

    /// <summary>
    /// Scratch lists reused by every lookup to avoid allocation; a list a caller holds is emptied
    /// by that caller's next lookup.
    /// </summary>
    private List<BtEvent.ISender> senderTempList = new List<BtEvent.ISender>();
    private List<BtBuffKeeper> keeperTempList = new List<BtBuffKeeper>();

    private static BtConst _instance;
    private IAgent agent;

    public BtConst()
    {

    }

    /// <summary>
    /// Creates the instance on first use, so the agent and scratch lists exist before any static
    /// helper touches them.
    /// </summary>
    public static BtConst getRuntime()
    {
        if (_instance == null)
        {
            _instance = new BtConst();
        }
        return _instance;
    }

    public void setAgent(IAgent agent)
    {
        this.agent = agent;
    }

    /// <summary>
    /// Order matters: Origin or Ignore on either side wins first, then the rules for an unelemented
    /// side, then the three-way cycle.
    /// </summary>
    public static enumElementRelation CheckElementRelation(string elementA, string elementB)
    {
        if (elementA == ElementOrigin || elementB == ElementOrigin ||
            elementA == ElementIgnore || elementB == ElementIgnore)
        {
            return enumElementRelation.None;
        }
        else if (elementA != ElementNone && elementB == ElementNone)
        {
            // An elemented side against ElementNone, for example ElementFire against ElementNone.
            return enumElementRelation.StrongNone;
        }
        else if (elementA == ElementNone && elementB != ElementNone)
        {
            // The reverse case, for example ElementNone against ElementWater.
            return enumElementRelation.WeakNone;
        }
        //A火 B草 A草 B水 A水 B火
        else if ((elementA == ElementFire && elementB == ElementWood) ||
                 (elementA == ElementWood && elementB == ElementWater) ||
                 (elementA == ElementWater && elementB == ElementFire))
        {
            // Fire beats wood, wood beats water and water beats fire.
            return enumElementRelation.Strong;
        }
        //A火 B水 A草 B火 A水 B草
        else if ((elementA == ElementFire && elementB == ElementWater) ||
                 (elementA == ElementWood && elementB == ElementFire) ||
                 (elementA == ElementWater && elementB == ElementWood))
        {
            return enumElementRelation.Weak;
        }
        else
        {
            // The same element on both sides, both ElementNone, or any unrecognised string.
            return enumElementRelation.None;
        }
    }

    /// <summary>
    /// Starts at 1, adds the database adjustment for the relation, then adds the attacker's and the
    /// defender's matching ChangeElementRate values, and never returns below 0.
    /// </summary>
    public static float CalculateElementRate(BtBuffKeeper keeperA, BtBuffKeeper keeperB, string elementA, string elementB)
    {
        enumElementRelation relation = CheckElementRelation(elementA, elementB);
        if (relation == enumElementRelation.None)
        {
            // Without a relation, the rate is exactly 1 and buff adjustments are not consulted.
            return 1;
        }
        // Strong and StrongNone count as Increase, Weak and WeakNone as Decrease; this decides
        // which ChangeElementRate abilities apply and with what sign.
        enumElementAdvantage advantage = enumElementAdvantage.Increase;
        float baseRate = 1;
        switch (relation)
        {
            case enumElementRelation.Strong:
                baseRate += DatabaseManager.getRuntime().strongElementDamageAdjustment;
                advantage = enumElementAdvantage.Increase;
                break;
            case enumElementRelation.StrongNone:
                baseRate += DatabaseManager.getRuntime().attackNoneElementDamageAdjustment;
                advantage = enumElementAdvantage.Increase;
                break;
            case enumElementRelation.Weak:
                baseRate += DatabaseManager.getRuntime().weakElementDamageAdjustment;
                advantage = enumElementAdvantage.Decrease;
                break;
            case enumElementRelation.WeakNone:
                baseRate += DatabaseManager.getRuntime().noneElementDamageAdjustment;
                advantage = enumElementAdvantage.Decrease;
                break;
        }
        // The attacker's abilities must target Attack and the defender's must target Hit.
        baseRate += GetTargetElementRate(keeperA, enumElementTarget.Attack, advantage);
        baseRate += GetTargetElementRate(keeperB, enumElementTarget.Hit, advantage);
        // If the total falls below 0, the result is 0; for example, 1 - 0.6 - 0.5 = -0.1 returns
        // 0.
        return Mathf.Max(baseRate, 0);
    }

    /// <summary>
    /// Sums arg01 plus the level addition over every ChangeElementRate ability whose arg02 names
    /// the target side and whose arg03 names the advantage. The sum is negated for Decrease, so a
    /// Decrease value of 0.2 lowers the rate by 0.2.
    /// </summary>
    private static float GetTargetElementRate(BtBuffKeeper keeper, enumElementTarget target, enumElementAdvantage advantage)
    {
        BtBuff[] bufs = keeper.getBuffsByAbility(enumAbility.ChangeElementRate);
        float addition = 0;
        for (int j = 0; j < bufs.Length; j++)
        {
            BuffStaticInfoObject.Ability[] abilities = bufs[j].getAbilities(enumAbility.ChangeElementRate);
            for (int k = 0; k < abilities.Length; k++)
            {
                // Matching compares against the enum names as text, so the configuration must
                // spell them exactly.
                if (BtConst.ToString(abilities[k].arg02) != target.ToString() ||
                    BtConst.ToString(abilities[k].arg03) != advantage.ToString())
                {
                    continue;
                }

                float value = ToFloat(abilities[k].arg01);
                value += bufs[j].getAddition(enumBuffLevel.ability_arg_01);
                if (advantage == enumElementAdvantage.Increase)
                {
                    addition += value;
                }
                else if (advantage == enumElementAdvantage.Decrease)
                {
                    addition -= value;
                }
            }
        }
        return addition;
    }


    /// <summary>
    /// Returns null without an agent; SenderToActor and GetSenderKeeper follow the same rule.
    /// </summary>
    public static BtEvent.ISender ActorToSender(BtBuffKeeper.IActor actor)
    {
        if (getRuntime().agent != null)
        {
            return getRuntime().agent.actorToSender(actor);
        }
        return null;
    }

    public static BtBuffKeeper.IActor SenderToActor(BtEvent.ISender sender)
    {
        if (getRuntime().agent != null)
        {
            return getRuntime().agent.senderToActor(sender);
        }
        return null;
    }

    /// <summary>
    /// Resolves targets in a fixed order: buff holder or origin, the passing notification's sender
    /// or current targets, the event's own current targets, and finally the agent. Only the first
    /// matching rule applies. Without an agent and without a match, the shared list comes back
    /// empty.
    /// </summary>
    public static List<BtEvent.ISender> FindSenderTargets(BtEvent eventCache, enumTarget target, BtEvent.ISender firstPerson)
    {
        getRuntime().senderTempList.Clear();

        if (eventCache != null)
        {
            if (target == enumTarget.BuffMaster || target == enumTarget.BuffOrigin)
            {
                if (eventCache.fromBuff != null)
                {
                    // BuffOrigin uses the origin when one exists and otherwise falls back to the
                    // holder; BuffMaster always uses the holder.
                    if (target == enumTarget.BuffOrigin && eventCache.fromBuff.origin != null)
                    {
                        getRuntime().senderTempList.Add(ActorToSender(eventCache.fromBuff.origin.actor));
                    }
                    else
                    {
                        getRuntime().senderTempList.Add(ActorToSender(eventCache.fromBuff.master.actor));
                    }
                }
                else
                {
                    // An event not sent by a buff treats firstPerson as the holder or origin.
                    getRuntime().senderTempList.Add(firstPerson);
                }
                return getRuntime().senderTempList;
            }
        }

        if (eventCache != null && target == enumTarget.EventSender)
        {
            // Reads the event carried by the passing notification, and yields an empty list when
            // there is none.
            if (eventCache.passingNotification != null && eventCache.passingNotification.eventCache != null)
            {
                getRuntime().senderTempList.Add(eventCache.passingNotification.eventCache.sender);
            }
            return getRuntime().senderTempList;
        }

        if (eventCache != null && target == enumTarget.EventCurrent)
        {
            if (eventCache.passingNotification != null &&
                eventCache.passingNotification.eventCache != null &&
                eventCache.passingNotification.eventCache.currentTargets != null)
            {
                getRuntime().senderTempList.AddRange(eventCache.passingNotification.eventCache.currentTargets);
            }
            return getRuntime().senderTempList;
        }

        // Current reuses the event's own targets only when firstPerson sent the event; otherwise
        // the agent resolves it.
        if (eventCache != null && firstPerson == eventCache.sender && target == enumTarget.Current &&
            eventCache.currentTargets != null)
        {
            getRuntime().senderTempList.AddRange(eventCache.currentTargets);
            return getRuntime().senderTempList;
        }

        if (getRuntime().agent != null)
        {
            getRuntime().agent.findSenderTargets(target, getRuntime().agent.senderToActor(firstPerson), getRuntime().senderTempList);
            return getRuntime().senderTempList;
        }
        return getRuntime().senderTempList;
    }

    /// <summary>
    /// Converts the actor to a sender through the agent, then resolves as above.
    /// </summary>
    public static List<BtEvent.ISender> FindSenderTargets(BtEvent eventCache, enumTarget target, BtBuffKeeper.IActor firstPerson)
    {
        return FindSenderTargets(eventCache, target, ActorToSender(firstPerson));
    }

    /// <summary>
    /// Maps every sender target to its keeper, so the result has one entry per sender and in the
    /// same order. The sender scratch list is refilled along the way.
    /// </summary>
    public static List<BtBuffKeeper> FindKeeperTargets(BtEvent eventCache, enumTarget target, BtBuffKeeper.IActor firstPerson)
    {
        getRuntime().keeperTempList.Clear();
        List<BtEvent.ISender> targetSenders = FindSenderTargets(eventCache, target, firstPerson);
        for (int i = 0; i < targetSenders.Count; i++)
        {
            getRuntime().keeperTempList.Add(GetSenderKeeper(targetSenders[i]));
        }
        return getRuntime().keeperTempList;
    }

    public static BtBuffKeeper GetSenderKeeper(BtEvent.ISender sender)
    {
        if (getRuntime().agent != null)
        {
            return getRuntime().agent.senderToKeeper(sender);
        }
        return null;
    }

    /// <summary>
    /// Count is always 1 for a single sender, and MaxHouseNumber comes from the environment; any
    /// other argument is asked of the agent, with 0 returned when there is none.
    /// </summary>
    public static float GetReferenceValue(BtEvent.ISender sender, enumRefArg refArg)
    {
        switch (refArg)
        {
            case enumRefArg.Count:
                return 1;
            case enumRefArg.MaxHouseNumber:
                return PVPEnvironment.getmaxHouseNumber();
            default:
                if (getRuntime().agent == null)
                {
                    return 0;
                }
                if (sender != null)
                {
                    return getRuntime().agent.getReferenceValue(getRuntime().agent.senderToActor(sender), refArg);
                }
                else
                {
                    return getRuntime().agent.getReferenceValue(null, refArg);
                }
        }
    }

    /// <summary>
    /// Finds the targets first. Count is their number, and any other argument reads the first
    /// target, or null when none was found. This also clears the shared sender list.
    /// </summary>
    public static float GetReferenceValue(BtBuffKeeper.IActor firstPerson, enumTarget target, enumRefArg refArg)
    {
        if (getRuntime().agent == null)
        {
            return 0;
        }

        getRuntime().senderTempList.Clear();
        getRuntime().agent.findSenderTargets(target, firstPerson, getRuntime().senderTempList);
        switch (refArg)
        {
            case enumRefArg.Count:
                return getRuntime().senderTempList.Count;
            case enumRefArg.MaxHouseNumber:
                return PVPEnvironment.getmaxHouseNumber();
            default:
                if (getRuntime().senderTempList.Count > 0)
                {
                    return getRuntime().agent.getReferenceValue(getRuntime().agent.senderToActor(getRuntime().senderTempList[0]), refArg);
                }
                return getRuntime().agent.getReferenceValue(null, refArg);
        }
    }

    /// <summary>
    /// Uses the agent's generator when set; otherwise Unity's integer Range, whose max is
    /// exclusive.
    /// </summary>
    public static int Random(int min, int max)
    {
        if (getRuntime().agent != null)
        {
            return getRuntime().agent.random(min, max);
        }
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// Logs a missing key before the table lookup.
    /// </summary>
    public static BuffStaticInfoObject GetBuffData(string buffKey)
    {
        if (!DatabaseManager.getRuntime().buffDataTable.ContainsKey(buffKey))
        {
            Debug.Log("DatabaseManager has not define buff [" + buffKey + "]");
        }
        return DatabaseManager.getRuntime().buffDataTable[buffKey];
    }

    /// <summary>
    /// Parses a case-sensitive enum name, which Enum.Parse also accepts as a numeric string. Any
    /// parse failure returns defaultValue, which callers then cast.
    /// </summary>
    public static object StringToEnum(Type enumType, object defaultValue, string value)
    {
        try
        {
            return Enum.Parse(enumType, value);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// Accepts only the six element names; any other text, or null, gives defaultValue.
    /// </summary>
    public static string ToElement(object value, string defaultValue)
    {
        if (value == null)
        {
            return defaultValue;
        }
        string str = value.ToString();
        if (str == ElementNone || str == ElementFire || str == ElementWater || str == ElementWood || str == ElementOrigin || str == ElementIgnore)
        {
            return str;
        }
        return defaultValue;
    }

    /// <summary>
    /// Parses the value's text, so "12" gives 12, while "1.5", empty text or null give
    /// defaultValue.
    /// </summary>
    public static int ToInt(object value, int defaultValue = 0)
    {
        if (value == null)
        {
            return defaultValue;
        }
        try
        {
            return int.Parse(value.ToString());
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// A JSON number is read as it is and text in the invariant number format; text that cannot be
    /// parsed, or null, gives defaultValue.
    /// </summary>
    public static float ToFloat(object value, float defaultValue = 0)
    {
        if (value == null)
        {
            return defaultValue;
        }
        try
        {
            if (value is LitJson.JsonData)
            {
                return LitJson.JsonToValue.toFloat((LitJson.JsonData)value, defaultValue);
            }
            return float.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// Only the exact lowercase "true" and "false" are recognised; "True" or null give
    /// defaultValue.
    /// </summary>
    public static bool ToBool(object value, bool defaultValue = false)
    {
        if (value == null)
        {
            return defaultValue;
        }
        string str = value.ToString();
        if (str == "true")
        {
            return true;
        }
        else if (str == "false")
        {
            return false;
        }
        else
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// String input has each literal backslash-n pair turned into a real newline. Null input, or a
    /// result that ends up empty, gives defaultValue.
    /// </summary>
    public static string ToString(object value, string defaultValue = "")
    {
        if (value == null)
        {
            return defaultValue;
        }

        string result;
        if(value is string)
        {
            result = ((string)value).Replace("\\n", "\n");
        }
        else
        {
            result = value.ToString();
        }

        if (string.IsNullOrEmpty(result))
        {
            return defaultValue;
        }
        return result;
    }
}
