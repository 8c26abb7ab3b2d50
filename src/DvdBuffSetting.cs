/*
 * Parses a buff's rows once and then answers lookups for DvdBuff and DvdTrigger. Each ability,
 * trigger and order keeps its arg columns as raw JSON values, which are converted later through
 * DvdConst. getAddition adds the level part from getLevelTotalAmount to a base value, and that
 * base comes from the first entry of each list, which is the start row's.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// Static data of one arena buff. Like BuffStaticInfoObject, one buff spans rows start..end of a
/// JSON array: scalar fields come from the start row, and level-ups, abilities, triggers and
/// orders get one entry per row that fills their column (the start row always adds one).
/// </summary>
public class DvdBuffSetting
{
	/// <summary>
	/// probability is 1 when the column is missing; the args stay raw, so a column can hold a
	/// number or a name.
	/// </summary>
	public class Ability
	{
		public DvdAbility ability;
		public float probability;
		public object arg01;
		public object arg02;
		public object arg03;
		public object arg04;

		public Ability(JsonData json)
		{
			ability = (DvdAbility)DvdConst.StringToEnum(typeof(DvdAbility), DvdAbility.None, JsonToValue.String(json, "ability", string.Empty));
			probability = JsonToValue.Float(json, "ability_probability", 1);
			arg01 = json.Keys.Contains("ability_arg_01") ? json["ability_arg_01"] : null;
			arg02 = json.Keys.Contains("ability_arg_02") ? json["ability_arg_02"] : null;
			arg03 = json.Keys.Contains("ability_arg_03") ? json["ability_arg_03"] : null;
			arg04 = json.Keys.Contains("ability_arg_04") ? json["ability_arg_04"] : null;
		}
	}

	/// <summary>
	/// A trigger row: timing is a DvdTrigger timing name, arg01 the order type an event must carry,
	/// arg02 the probability (0..1), cooldown in seconds.
	/// </summary>
	public class Trigger
	{
		public DvdTrigger.Timing timing;
		public float cooldown;
		public object arg01;
		public object arg02;

		public Trigger(JsonData json)
		{
			// Unmatched names fall back to Timing.None, which DvdTrigger never matches; cooldown
			// defaults to 0 seconds.
			timing = (DvdTrigger.Timing)DvdConst.StringToEnum(typeof(DvdTrigger.Timing), DvdTrigger.Timing.None, JsonToValue.String(json, "trigger", string.Empty));
			cooldown = JsonToValue.Float(json, "trigger_cooldown", 0);
			arg01 = json.Keys.Contains("trigger_arg_01") ? json["trigger_arg_01"] : null;
			arg02 = json.Keys.Contains("trigger_arg_02") ? json["trigger_arg_02"] : null;
		}
	}

	/// <summary>
	/// DvdEvent copies an order per event through the copy constructor, so per-event level
	/// additions never reach this shared data; arg01 and arg02 are shared references, not copies.
	/// </summary>
	public class Order
	{
		public DvdEvent.OrderType type;
		public DvdTarget orderTarget;
		public DvdRefArg refArg;
		public float refRate;
		public float refConst;
		public object arg01;
		public object arg02;

		public Order()
		{
		}

		public Order(JsonData json)
		{
			// An unmatched type falls back to None, which DvdBuff skips; with refArg None, only
			// refConst makes up the event's value.
			type = (DvdEvent.OrderType)DvdConst.StringToEnum(typeof(DvdEvent.OrderType), DvdEvent.OrderType.None, JsonToValue.String(json, "order_type", string.Empty));
			orderTarget = (DvdTarget)DvdConst.StringToEnum(typeof(DvdTarget), DvdTarget.None, JsonToValue.String(json, "order_target", string.Empty));
			refArg = (DvdRefArg)DvdConst.StringToEnum(typeof(DvdRefArg), DvdRefArg.None, JsonToValue.String(json, "order_ref_arg", string.Empty));
			refRate = JsonToValue.Float(json, "order_ref_rate", 0);
			refConst = JsonToValue.Float(json, "order_ref_const", 0);
			arg01 = json.Keys.Contains("order_arg_01") ? json["order_arg_01"] : null;
			arg02 = json.Keys.Contains("order_arg_02") ? json["order_arg_02"] : null;
		}

		public Order(Order other)
		{
			type = other.type;
			orderTarget = other.orderTarget;
			refArg = other.refArg;
			refRate = other.refRate;
			refConst = other.refConst;
			arg01 = other.arg01;
			arg02 = other.arg02;
		}
	}

	/// <summary>
	/// There is one per filled level_target row, plus one for the start row, whose target is None
	/// when its column is blank.
	/// </summary>
	private class LevelUp
	{
		public DvdBuffLevel levelTarget;
		public float levelAmount;
	}

	/// <summary>
	/// Filled from the comma-split category column; a blank column leaves one empty string in the
	/// list.
	/// </summary>
	private List<string> categories = new List<string>();
	private LevelUp[] levelUps;

	public string key { get; private set; }
	public DvdDuplicate duplicate { get; private set; }
	public int maxCoexist { get; private set; }
	/// <summary>
	/// Seconds; negative means no time limit.
	/// </summary>
	public float duration { get; private set; }
	public DvdCastEffect castEffect { get; private set; }
	public Ability[] abilities { get; private set; }
	public Trigger[] triggers { get; private set; }
	public Order[] orders { get; private set; }

	public DvdBuffSetting(JsonData json, int start, int end)
	{
		key = JsonToValue.String(json[start], "serial", string.Empty);
		// Replace is the fallback when the duplicate column is blank or unmatched.
		duplicate = (DvdDuplicate)DvdConst.StringToEnum(typeof(DvdDuplicate), DvdDuplicate.Replace, JsonToValue.String(json[start], "duplicate", string.Empty));
		// A missing (-1) or zero max_coexist becomes 1, so at least one instance can exist.
		maxCoexist = Mathf.Max(JsonToValue.Int(json[start], "max_coexist", -1), 1);
		categories.AddRange(JsonToValue.String(json[start], "category", string.Empty).Split(','));
		// A missing duration column reads as -1, meaning no time limit.
		duration = JsonToValue.Float(json[start], "duration", -1f);
		castEffect = (DvdCastEffect)DvdConst.StringToEnum(typeof(DvdCastEffect), DvdCastEffect.None, JsonToValue.String(json[start], "cast_effect", string.Empty));

		List<LevelUp> tempLevelUps = new List<LevelUp>();
		List<Ability> tempAbilities = new List<Ability>();
		List<Trigger> tempTriggers = new List<Trigger>();
		List<Order> tempOrders = new List<Order>();
		// Rows run from start to end inclusive. The start row always adds an entry to each list
		// even when its columns are blank, so with start <= end no array is empty and index 0 is
		// the start row. Example: start 4 and end 6, with abilities filled only in rows 4 and 6,
		// gives two abilities.
		for (int i = start; i <= end; i++) {
			if (i == start || !string.IsNullOrEmpty(JsonToValue.String(json[i], "level_target", string.Empty))) {
				LevelUp levelUp = new LevelUp();
				levelUp.levelTarget = (DvdBuffLevel)DvdConst.StringToEnum(typeof(DvdBuffLevel), DvdBuffLevel.None, JsonToValue.String(json[i], "level_target", string.Empty));
				levelUp.levelAmount = JsonToValue.Float(json[i], "level_amount", 0f);
				tempLevelUps.Add(levelUp);
			}
			if (i == start || !string.IsNullOrEmpty(JsonToValue.String(json[i], "ability", string.Empty))) {
				tempAbilities.Add(new Ability(json[i]));
			}
			if (i == start || !string.IsNullOrEmpty(JsonToValue.String(json[i], "trigger", string.Empty))) {
				tempTriggers.Add(new Trigger(json[i]));
			}
			if (i == start || !string.IsNullOrEmpty(JsonToValue.String(json[i], "order_type", string.Empty))) {
				tempOrders.Add(new Order(json[i]));
			}
		}
		levelUps = tempLevelUps.ToArray();
		abilities = tempAbilities.ToArray();
		triggers = tempTriggers.ToArray();
		orders = tempOrders.ToArray();
	}

	/// <summary>
	/// "None" never matches.
	/// </summary>
	public bool hasCategory(string category)
	{
		if (category == DvdConst.None) {
			return false;
		}
		return categories.Contains(category);
	}

	public string[] getCategories()
	{
		return categories.ToArray();
	}

	/// <summary>
	/// Base value of levelTarget plus every matching level-up amount times level.
	/// </summary>
	public float getAddition(DvdBuffLevel levelTarget, int level)
	{
		float amount = 0;
		// Base values come from index 0 only; other targets, such as trigger_arg_01 or
		// order_arg_02, get no base, just the level part. Example: duration 5 with duration
		// level-ups of 1 and 0.5 at level 2 gives 5 + 3 = 8.
		switch (levelTarget) {
		case DvdBuffLevel.duration:
			amount += duration;
			break;
		case DvdBuffLevel.ability_probability:
			// The length checks cover empty arrays, which arise only when end is less than start.
			amount += abilities.Length > 0 ? abilities[0].probability : 0;
			break;
		case DvdBuffLevel.ability_arg_01:
			amount += abilities.Length > 0 ? DvdConst.ToFloat(abilities[0].arg01) : 0;
			break;
		case DvdBuffLevel.ability_arg_02:
			amount += abilities.Length > 0 ? DvdConst.ToFloat(abilities[0].arg02) : 0;
			break;
		case DvdBuffLevel.ability_arg_03:
			amount += abilities.Length > 0 ? DvdConst.ToFloat(abilities[0].arg03) : 0;
			break;
		case DvdBuffLevel.ability_arg_04:
			amount += abilities.Length > 0 ? DvdConst.ToFloat(abilities[0].arg04) : 0;
			break;
		case DvdBuffLevel.trigger_cooldown:
			amount += triggers.Length > 0 ? triggers[0].cooldown : 0;
			break;
		case DvdBuffLevel.order_ref_rate:
			amount += orders.Length > 0 ? orders[0].refRate : 0;
			break;
		case DvdBuffLevel.order_ref_const:
			amount += orders.Length > 0 ? orders[0].refConst : 0;
			break;
		}
		return amount + getLevelTotalAmount(levelTarget, level);
	}

	/// <summary>
	/// Only the part of a value that comes from level.
	/// </summary>
	public float getLevelTotalAmount(DvdBuffLevel levelTarget, int level)
	{
		float amount = 0;
		// Every matching row adds, so two rows on the same target sum their amounts.
		for (int i = 0; i < levelUps.Length; i++) {
			if (levelUps[i].levelTarget == levelTarget) {
				// The product is taken in decimal: the float is first rounded to a decimal of
				// about seven significant digits, then scaled by level and turned back into a
				// float.
				amount += (float)((decimal)levelUps[i].levelAmount * (decimal)level);
			}
		}
		return amount;
	}
}
