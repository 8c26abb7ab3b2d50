/*
 * Holds buff-system constants and static helpers. These cover element names and their relation
 * table, element damage factors adjusted by ChangeElementRate buffs, target lookup, reference
 * values and random numbers routed through an optional IAgent, and converters that return a
 * default on null or bad input. A lazily created singleton holds the agent and a scratch actor
 * list. FindTargets clears and returns that same list, so callers must read or copy it before the
 * next call to it or to the three-argument GetReferenceValue.
 */
using UnityEngine;
using System.Collections.Generic;

public class DvdConst
{
	public const string None = "None";
	public const string Basic = "Basic";
	public const string Positive = "Positive";
	public const string Negative = "Negative";
	
	public const string ElementNone = "ElementNone";
	public const string ElementFire = "ElementFire";
	public const string ElementWater = "ElementWater";
	public const string ElementWood = "ElementWood";
	public const string ElementIgnore = "ElementIgnore";
	public const string ElementOrigin = "ElementOrigin";
	
	/// <summary>
	/// Shared scratch list that FindTargets and the three-argument GetReferenceValue clear and
	/// refill.
	/// </summary>
	private List<DvdBuffKeeper.IActor> actorTempList = new List<DvdBuffKeeper.IActor>();
	
	private static DvdConst _instance;
	/// <summary>
	/// Creates the instance on first use; the agent set on it affects every static helper.
	/// </summary>
	public static DvdConst getRuntime ()
	{
		if (_instance == null) {
			_instance = new DvdConst();
		}
		return _instance;
	}
	
	private IAgent agent;
	public void setAgent (IAgent agent)
	{
		this.agent = agent;
	}
	
	#region 一般查詢
	public static DvdElementRelation CheckElementRelation (string elementA, string elementB)
	{
		// Origin or Ignore on either side gives None, and a real element against ElementNone is
		// StrongNone, the reverse WeakNone. Fire beats wood, wood beats water and water beats
		// fire; equal elements, None against None and unknown strings give None.
		if (elementA == ElementOrigin || elementB == ElementOrigin || elementA == ElementIgnore || elementB == ElementIgnore) {
			return DvdElementRelation.None;
		}
		if (elementA != ElementNone && elementB == ElementNone) {
			return DvdElementRelation.StrongNone;
		}
		if (elementA == ElementNone && elementB != ElementNone) {
			return DvdElementRelation.WeakNone;
		}
		// 以下排除了有元素指定的情況
		if ((elementA == ElementFire && elementB == ElementWood) ||
			(elementA == ElementWood && elementB == ElementWater) ||
			(elementA == ElementWater && elementB == ElementFire)) {
			return DvdElementRelation.Strong;
		}
		if ((elementA == ElementFire && elementB == ElementWater) ||
			(elementA == ElementWood && elementB == ElementFire) ||
			(elementA == ElementWater && elementB == ElementWood)) {
			return DvdElementRelation.Weak;
		}
		return DvdElementRelation.None;
	}
	#endregion
	
	#region buff功能方法
	// 請同時告知dpsA與dpsB，因為有機會是埋式攻擊 (排除ElementOrigin與ElementIgnore的指定)
	public static float CalculateElementRate (DvdBuffKeeper keeperA, DvdBuffKeeper keeperB, string elementA, string elementB)
	{
		// A None relation returns exactly 1 without reading any buffs. Otherwise the factor is 1
		// plus the database adjustment for the relation, plus the attacker's Attack-side and
		// defender's Hit-side buff rates, clamped at 0; Strong with adjustment 0.5 and an attacker
		// rate of 0.2 gives 1.7.
		DvdElementRelation relation = CheckElementRelation(elementA, elementB);
		if (relation == DvdElementRelation.None) {
			return 1;
		}
		// 預設方向
		DvdElementAdvantage advantage = DvdElementAdvantage.Increase;
		// 計算傷害比例
		float damageFactor = 1f;
		switch (relation) {
		case DvdElementRelation.Strong:
			damageFactor += DatabaseManager.getRuntime().strongElementDamageAdjustment;
			advantage = DvdElementAdvantage.Increase;
			break;
		case DvdElementRelation.StrongNone:
			damageFactor += DatabaseManager.getRuntime().attackNoneElementDamageAdjustment;
			advantage = DvdElementAdvantage.Increase;
			break;
		case DvdElementRelation.Weak:
			damageFactor += DatabaseManager.getRuntime().weakElementDamageAdjustment;
			advantage = DvdElementAdvantage.Decrease;
			break;
		case DvdElementRelation.WeakNone:
			damageFactor += DatabaseManager.getRuntime().noneElementDamageAdjustment;
			advantage = DvdElementAdvantage.Decrease;
			break;
		}
		damageFactor += GetTargetElementRate(keeperA, DvdElementTarget.Attack, advantage);
		damageFactor += GetTargetElementRate(keeperB, DvdElementTarget.Hit, advantage);
		
		return Mathf.Max(damageFactor, 0f);
	}
	
	private static float GetTargetElementRate (DvdBuffKeeper keeper, DvdElementTarget target, DvdElementAdvantage advantage)
	{
		// Only abilities whose arg02 names this side and arg03 this advantage count; arg01 plus
		// the level addition is added for Increase and subtracted for Decrease, so a 0.2 rate
		// lowers a weak hit's factor by 0.2.
		DvdBuff[] buffArray = keeper.getBuffsByAbility(DvdAbility.ChangeElementRate);
		float result = 0;
		for (int i = 0; i < buffArray.Length; i++) {
			DvdBuffSetting.Ability[] abilities = buffArray[i].getAbilities(DvdAbility.ChangeElementRate);
			for (int j = 0; j < abilities.Length; j++) {
				if (DvdConst.ToString(abilities[j].arg02, string.Empty) != target.ToString() ||
					DvdConst.ToString(abilities[j].arg03, string.Empty) != advantage.ToString()) {
					continue;
				}
				float rateInfluence = DvdConst.ToFloat(abilities[j].arg01, 0);
				rateInfluence += buffArray[i].getAddition(DvdBuffLevel.ability_arg_01);
				if (advantage == DvdElementAdvantage.Increase) {
					result += rateInfluence;
				} else if (advantage == DvdElementAdvantage.Decrease) {
					result -= rateInfluence;
				}
			}
		}
		return result;
	}
	#endregion
	
	#region 功能接軌
	public static List<DvdBuffKeeper.IActor> FindTargets (DvdEvent eventCache, DvdTarget target, DvdBuffKeeper.IActor firstPerson)
	{
		// 來由應用
		getRuntime().actorTempList.Clear();
		// BuffMaster and BuffOrigin come from the event's source buff, using the origin keeper's
		// actor for BuffOrigin when set and the master's otherwise, or firstPerson when there is
		// no source buff.
		if (eventCache != null && (target == DvdTarget.BuffMaster || target == DvdTarget.BuffOrigin)) {
			if (eventCache.fromBuff != null) {
				if (target == DvdTarget.BuffOrigin && eventCache.fromBuff.origin != null) {
					getRuntime().actorTempList.Add(eventCache.fromBuff.origin.actor);
				} else {
					getRuntime().actorTempList.Add(eventCache.fromBuff.master.actor);
				}
			} else {
				getRuntime().actorTempList.Add(firstPerson);
			}
			return getRuntime().actorTempList;
		}
		// EventSender and EventCurrent read the event carried by the passed-on notification and
		// return an empty list when it is absent.
		if (eventCache != null && target == DvdTarget.EventSender) {
			if (eventCache.passingNotification != null && eventCache.passingNotification.eventCache != null) {
				getRuntime().actorTempList.Add(eventCache.passingNotification.eventCache.sender);
			}
			return getRuntime().actorTempList;
		}
		if (eventCache != null && target == DvdTarget.EventCurrent) {
			if (eventCache.passingNotification != null &&
				eventCache.passingNotification.eventCache != null &&
				eventCache.passingNotification.eventCache.currentTargets != null) {
				getRuntime().actorTempList.AddRange(eventCache.passingNotification.eventCache.currentTargets);
			}
			return getRuntime().actorTempList;
		}
		// When firstPerson is not the sender or the event has no targets, Current falls through to
		// the agent below.
		if (eventCache != null && firstPerson == eventCache.sender && target == DvdTarget.Current && eventCache.currentTargets != null) {
			// current會有空值的問題，當施放者使用此效果再對自己有利的效果上會有current==null，視為自己
			getRuntime().actorTempList.AddRange(eventCache.currentTargets);
			return getRuntime().actorTempList;
		}
		// 操作agent的應用
		if (getRuntime().agent != null) {
			getRuntime().agent.findTargets(target, firstPerson, getRuntime().actorTempList);
			return getRuntime().actorTempList;
		}
		// 沒反應的狀態
		return getRuntime().actorTempList;
	}
	
	public static float GetReferenceValue (DvdBuffKeeper.IActor sender, DvdRefArg refArg)
	{
		// Returns 0 while no agent is set; otherwise the agent decides, including for a null
		// sender.
		if (getRuntime().agent == null) {
			return 0;
		}
		return sender == null ? getRuntime().agent.getReferenceValue(null, refArg) : getRuntime().agent.getReferenceValue(sender, refArg);
	}
	
	public static float GetReferenceValue (DvdBuffKeeper.IActor firstPerson, DvdTarget target, DvdRefArg refArg)
	{
		if (getRuntime().agent == null) {
			return 0;
		}
		getRuntime().actorTempList.Clear();
		// Only the first resolved actor is used, and the agent is asked with null when none is
		// found; this overwrites the shared list a previous FindTargets call returned.
		getRuntime().agent.findTargets(target, firstPerson, getRuntime().actorTempList);
		return getRuntime().actorTempList.Count > 0 ? getRuntime().agent.getReferenceValue(getRuntime().actorTempList[0], refArg) : getRuntime().agent.getReferenceValue(null, refArg);
	}
	
	public static int Random (int min, int max)
	{
		if (getRuntime().agent != null) {
			return getRuntime().agent.random(min, max);
		}
		// Without an agent, Unity's integer Random.Range is used, which excludes max, so (0, 3)
		// yields 0, 1 or 2.
		return UnityEngine.Random.Range(min, max);
	}
	#endregion
	
	#region 靜態分流
	public static DvdBuffSetting GetBuffData (string buffKey)
	{
		// Callers must pass a defined key: after logging, the dictionary indexer still runs and
		// throws KeyNotFoundException for an unknown key.
		if (!DatabaseManager.getRuntime().dvdBuffSettings.ContainsKey(buffKey)) {
			Debug.Log("DatabaseManager has not define buff [" + buffKey + "]");
		}
		return DatabaseManager.getRuntime().dvdBuffSettings[buffKey];
	}
	#endregion
	
	#region public static 轉換器
	public static object StringToEnum (System.Type enumType, object defaultValue, string value)
	{
		try {
			// Enum.Parse is case-sensitive and also accepts numeric strings; any failure, null
			// included, returns defaultValue.
			return System.Enum.Parse(enumType, value);
		} catch (System.Exception) {
			return defaultValue;
		}
	}
	
	public static string ToElement (object value, string defaultValue)
	{
		if (value == null) {
			return defaultValue;
		}
		string temp = value.ToString();
		// Only exact element names pass, compared after ToString; anything else gives
		// defaultValue.
		if (temp == ElementNone || temp == ElementFire || temp == ElementWater || temp == ElementWood || temp == ElementOrigin || temp == ElementIgnore) {
			return temp;
		}
		return defaultValue;
	}
	
	public static int ToInt (object value, int defaultValue = 0)
	{
		if (value == null) {
			return defaultValue;
		}
		try {
			return int.Parse(value.ToString());
		} catch (System.Exception) {
			return defaultValue;
		}
	}
	
	public static float ToFloat (object value, float defaultValue = 0)
	{
		if (value == null) {
			return defaultValue;
		}
		try {
			// LitJson values use its own converter; other values are parsed with the invariant
			// culture, so "1.5" parses on any system locale.
			if (value is LitJson.JsonData) {
				return LitJson.JsonToValue.toFloat((LitJson.JsonData)value, defaultValue);
			}
			return float.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
		} catch (System.Exception) {
			return defaultValue;
		}
	}
	
	public static bool ToBool (object value, bool defaultValue = false)
	{
		if (value == null) {
			return defaultValue;
		}
		string str = value.ToString();
		// Only lowercase "true" and "false" match, so a boxed bool, which prints "True", returns
		// defaultValue.
		if (str == "true") {
			return true;
		} else if (str == "false") {
			return false;
		}
		return defaultValue;
	}
	
	public static string ToString(object value, string defaultValue = "")
	{
		if (value == null) {
			return defaultValue;
		}
		string str;
		if (value is string) {
			// In strings the two characters backslash and n become a real newline; an empty result
			// returns defaultValue.
			str = ((string)value).Replace("\\n", "\n");
		} else {
			str = value.ToString();
		}
		if (string.IsNullOrEmpty(str)) {
			return defaultValue;
		}
		return str;
	}
	#endregion
	
	/// <summary>
	/// Supplies scene-dependent services: findTargets adds into a caller-owned list,
	/// getReferenceValue answers reference values, and random supplies random numbers.
	/// </summary>
	public interface IAgent
	{
		// 目標集合，保證不為null
		void findTargets (DvdTarget target, DvdBuffKeeper.IActor firstPerson, List<DvdBuffKeeper.IActor> resultList);
		
		/// <summary>
		/// 獲得參考的參數，在單體環境下如果actor為null則指示對象應該是單體的DvdBuffTarget
		/// </summary>
		float getReferenceValue (DvdBuffKeeper.IActor actor, DvdRefArg refArg);
		
		// 隨機
		float random (float min, float max);
		int random (int min, int max);
	}
}
