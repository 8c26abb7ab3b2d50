/*
 * Builds a buff definition from a run of table rows held in a JSON array, where rows start through
 * end inclusive describe one buff. Scalar settings come from the first row only. Level-up,
 * ability, trigger and order entries are collected from every row that fills the matching column,
 * and the first row always contributes one of each. toJsonData writes the definition back as
 * column-keyed arrays with one element per entry, in the same order. getAddition and
 * getLevelTotalAmount combine a base value from the first ability, trigger or order with per-level
 * scaling from the matching level-up entries.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

[System.Serializable]
public class BuffStaticInfoObject
{
	/// <summary>
	/// One entry for each row that has a level_target, plus one for the first row; read by
	/// getAddition and getLevelTotalAmount.
	/// </summary>
	private LevelUp[] levelUps;
	/// <summary>
	/// Comma-split category strings from the first row, with order and duplicates kept; toJsonData
	/// joins them back with commas.
	/// </summary>
	private List<string> categories;
	
	/// <summary>
	/// json must be an array that reaches index end. If end is below start, the per-row loops run
	/// zero times and the four arrays come out empty.
	/// </summary>
	public BuffStaticInfoObject(JsonData json, int start, int end) {
		key = JsonToValue.String(json[start], "serial", string.Empty);
		// Missing or unmatched duplicate text is passed Replace as the fallback value; the enums
		// below are passed None, except where stated.
		duplicate = (enumDuplicate)BtConst.StringToEnum(typeof(enumDuplicate), enumDuplicate.Replace, JsonToValue.String(json[start], "duplicate", string.Empty));
		// Clamped to at least 1, so a missing value (-1) or 0 both become 1, while 3 stays 3.
		maxCoexist = Mathf.Max(JsonToValue.Int(json[start], "max_coexist", -1), 1);
		categories = new List<string>();
		// Splitting a missing or empty category string gives one empty-string entry, not an empty
		// list.
		var temp = JsonToValue.String(json[start], "category", string.Empty).Split(',');
		categories.AddRange(temp);
		duration = JsonToValue.Float(json[start], "duration", -1f);
		animation = (enumAnimation)BtConst.StringToEnum(typeof(enumAnimation), enumAnimation.None, JsonToValue.String(json[start], "animation", string.Empty));
		soulCastTiming = (enumCastTiming)BtConst.StringToEnum(typeof(enumCastTiming), enumCastTiming.None, JsonToValue.String(json[start], "cast_moment", string.Empty));
		soulCastEffect = (enumCastEffect)BtConst.StringToEnum(typeof(enumCastEffect), enumCastEffect.None, JsonToValue.String(json[start], "cast_effect", string.Empty));
		soulCastEffectTarget = (enumTarget)BtConst.StringToEnum(typeof(enumTarget), enumTarget.None, JsonToValue.String(json[start], "cast_target", string.Empty));
		List<LevelUp> tempLevelUps = new List<LevelUp>();
		// Example: with start 10 and end 12, where only row 11 fills level_target, entries come
		// from rows 10 and 11. Row 10 counts even when its level_target is empty, and that entry
		// gets target None.
		for (int i = start; i <= end; i++) {
			if (!string.IsNullOrEmpty(JsonToValue.String(json[i], "level_target", string.Empty)) || i == start) {
				LevelUp levelUp = new LevelUp();
				levelUp.levelTarget = (enumBuffLevel)BtConst.StringToEnum(typeof(enumBuffLevel), enumBuffLevel.None, JsonToValue.String(json[i], "level_target", string.Empty));
				levelUp.levelAmount = JsonToValue.Float(json[i], "level_amount", -1f);
				tempLevelUps.Add(levelUp);
			}
		}
		levelUps = tempLevelUps.ToArray();
		// Only the exact text BuffOrigin selects BuffOrigin; a missing value or any other text
		// gives BuffMaster.
		var sendEventTargetStr = JsonToValue.String(json[start], "send_event_target", enumTarget.BuffMaster.ToString());
		if (sendEventTargetStr == enumTarget.BuffOrigin.ToString()) {
			sendEventTarget = enumTarget.BuffOrigin;
		} else {
			sendEventTarget = enumTarget.BuffMaster;
		}
		
		// The ability, trigger and order loops follow the same rule as the level-up loop, each
		// keyed on its own column. So when end >= start, each array has at least one entry from
		// the first row.
		List<Ability> tempAbilities = new List<Ability>();
		for (int i = start; i <= end; i++) {
			if (!string.IsNullOrEmpty(JsonToValue.String(json[i], "ability", string.Empty)) || i == start) {
				tempAbilities.Add(new Ability(json[i]));
			}
		}
		abilities = tempAbilities.ToArray();
		
		List<Trigger> tempTriggers = new List<Trigger>();
		for (int i = start; i <= end; i++) {
			if (!string.IsNullOrEmpty(JsonToValue.String(json[i], "trigger", string.Empty)) || i == start) {
				tempTriggers.Add(new Trigger(json[i]));
			}
		}
		triggers = tempTriggers.ToArray();
		
		List<Order> tempOrders = new List<Order>();
		for (int i = start; i <= end; i++) {
			if (!string.IsNullOrEmpty(JsonToValue.String(json[i], "order_type", string.Empty)) || i == start) {
				tempOrders.Add(new Order(json[i]));
			}
		}
		orders = tempOrders.ToArray();
	}
	
	public string key {get; private set;}
	public enumDuplicate duplicate {get; private set;}
	public int maxCoexist {get; private set;}
	public float duration {get; private set;}
	public enumAnimation animation {get; private set;}
	public enumCastTiming soulCastTiming {get; private set;}
	public enumCastEffect soulCastEffect {get; private set;}
	public enumTarget soulCastEffectTarget {get; private set;}
	public enumTarget sendEventTarget {get; private set;}
	public Ability[] abilities {get; private set;}
	public Trigger[] triggers {get; private set;}
	public Order[] orders {get; private set;}
	
	/// <summary>
	/// Each scalar is written as a one-element array, matching the row-column layout the
	/// constructor reads. Numbers and enums are stored as their ToString text.
	/// </summary>
	public JsonData toJsonData() {
		JsonData root = new JsonData();
		addArrayJson(root, "serial", key.ToString());
		addArrayJson(root, "duplicate", duplicate.ToString());
		addArrayJson(root, "max_coexist", maxCoexist.ToString());
		string categoryStr = string.Empty;
		for (int i = 0; i < categories.Count; i++) {
			categoryStr += categories[i];
			if (i < categories.Count - 1) {
				categoryStr += ",";
			}
		}
		addArrayJson(root, "category", categoryStr);
		addArrayJson(root, "duration", duration.ToString());
		addArrayJson(root, "animation", animation.ToString());
		addArrayJson(root, "cast_moment", soulCastTiming.ToString());
		addArrayJson(root, "cast_effect", soulCastEffect.ToString());
		addArrayJson(root, "cast_target", soulCastEffectTarget.ToString());
		
		// level_target and level_amount are parallel arrays: element i of each comes from the same
		// LevelUp.
		root["level_target"] = new JsonData();
		root["level_amount"] = new JsonData();
		for (int i = 0; i < levelUps.Length; i++) {
			root["level_target"].Add(levelUps[i].levelTarget.ToString());
			root["level_amount"].Add(levelUps[i].levelAmount.ToString());
		}
		
		addArrayJson(root, "send_event_target", sendEventTarget.ToString());
		
		// Each helper adds its own column-keyed parallel arrays to root, one element per entry.
		Ability.AddJsonData(root, abilities);
		Trigger.AddJsonData(root, triggers);
		Order.AddJsonData(root, orders);
		
		return root;
	}
	
	/// <summary>
	/// Replaces any existing value under key with a new array holding only value.
	/// </summary>
	private void addArrayJson(JsonData json, string key, object value) {
		JsonData temp = new JsonData();
		temp.Add(value);
		json[key] = temp;
	}
	
	/// <summary>
	/// The literal None never matches, even if a category with that name was read.
	/// </summary>
	public bool hasCategory(string category) {
		if (category == "None") {
			return false;
		}
		return categories.Contains(category);
	}
	
	/// <summary>
	/// ToArray returns a new array, so changing it leaves the stored categories untouched.
	/// </summary>
	public string[] getCategories() {
		return categories.ToArray();
	}
	
	/// <summary>
	/// Returns the base value for levelTarget plus levelAmount × level for every level-up with that
	/// target. Base values come from duration or from the first ability, trigger or order only.
	/// Argument values go through BtConst.ToFloat with 0 as the fallback. Targets with no case, and
	/// cases whose array is empty, start from 0. Example: duration 5 with one duration level-up of
	/// 0.5 at level 3 gives 5 + 1.5 = 6.5.
	/// </summary>
	public float getAddition(enumBuffLevel levelTarget, int level) {
		float amount = 0;
		switch (levelTarget) {
		case enumBuffLevel.duration:
			amount += duration;
			break;
		case enumBuffLevel.ability_probability:
			if (abilities.Length > 0) {
				amount += abilities[0].probability;
			}
			break;
		case enumBuffLevel.ability_cooldown:
			if (abilities.Length > 0) {
				amount += abilities[0].cooldown;
			}
			break;
		case enumBuffLevel.ability_arg_01:
			if (abilities.Length > 0) {
				amount += BtConst.ToFloat(abilities[0].arg01, 0f);
			}
			break;
		case enumBuffLevel.ability_arg_02:
			if (abilities.Length > 0) {
				amount += BtConst.ToFloat(abilities[0].arg02, 0f);
			}
			break;
		case enumBuffLevel.ability_arg_03:
			if (abilities.Length > 0) {
				amount += BtConst.ToFloat(abilities[0].arg03, 0f);
			}
			break;
		case enumBuffLevel.ability_arg_04:
			if (abilities.Length > 0) {
				amount += BtConst.ToFloat(abilities[0].arg04, 0f);
			}
			break;
		case enumBuffLevel.trigger_cooldown:
			if (triggers.Length > 0) {
				amount += triggers[0].cooldown;
			}
			break;
		case enumBuffLevel.trigger_arg_01:
			if (triggers.Length > 0) {
				amount += BtConst.ToFloat(triggers[0].arg01, 0f);
			}
			break;
		case enumBuffLevel.trigger_arg_02:
			if (triggers.Length > 0) {
				amount += BtConst.ToFloat(triggers[0].arg02, 0f);
			}
			break;
		case enumBuffLevel.trigger_arg_03:
			if (triggers.Length > 0) {
				amount += BtConst.ToFloat(triggers[0].arg03, 0f);
			}
			break;
		case enumBuffLevel.trigger_arg_04:
			if (triggers.Length > 0) {
				amount += BtConst.ToFloat(triggers[0].arg04, 0f);
			}
			break;
		case enumBuffLevel.order_ref_rate:
			if (orders.Length > 0) {
				amount += orders[0].refRate;
			}
			break;
		case enumBuffLevel.order_ref_const:
			if (orders.Length > 0) {
				amount += orders[0].refConst;
			}
			break;
		case enumBuffLevel.order_arg_01:
			if (orders.Length > 0) {
				amount += BtConst.ToFloat(orders[0].arg01, 0f);
			}
			break;
		case enumBuffLevel.order_arg_02:
			if (orders.Length > 0) {
				amount += BtConst.ToFloat(orders[0].arg02, 0f);
			}
			break;
		}
		for (int i = 0; i < levelUps.Length; i++) {
			if (levelUps[i].levelTarget == levelTarget) {
				// The product is computed in decimal and then cast back to float. Several
				// level-ups with the same target add up.
				amount += (float)((decimal)levelUps[i].levelAmount * (decimal)level);
			}
		}
		return amount;
	}
	
	/// <summary>
	/// Same level scaling as getAddition, but with no base value, so level 0 gives 0.
	/// </summary>
	public float getLevelTotalAmount(enumBuffLevel levelTarget, int level) {
		float amount = 0;
		for (int i = 0; i < levelUps.Length; i++) {
			if (levelUps[i].levelTarget == levelTarget) {
				amount += (float)((decimal)levelUps[i].levelAmount * (decimal)level);
			}
		}
		return amount;
	}
	
	/// <summary>
	/// One ability entry read from a table row.
	/// </summary>
	[System.Serializable]
	public class Ability
	{
		public Ability() {
		}
		
		public Ability(JsonData json) {
			ability = (enumAbility)BtConst.StringToEnum(typeof(enumAbility), enumAbility.None, JsonToValue.String(json, "ability", string.Empty));
			// A missing probability defaults to 1 and a missing cooldown to 0.
			probability = JsonToValue.Float(json, "ability_probability", 1);
			cooldown = JsonToValue.Float(json, "ability_cooldown", 0);
			// The args keep the JsonData values as read. getAddition converts them to floats, and
			// AddJsonData writes them as ToString text.
			arg01 = json["ability_arg_01"];
			arg02 = json["ability_arg_02"];
			arg03 = json["ability_arg_03"];
			arg04 = json["ability_arg_04"];
		}
		
		/** Ability能力 */
		public enumAbility ability;
		/** Ability發動機率 */
		public float probability;
		/** Ability冷卻時間 */
		public float cooldown;
		/** Ability自定義參數1 */
		public object arg01;
		/** Ability自定義參數2 */
		public object arg02;
		/** Ability自定義參數3 */
		public object arg03;
		/** Ability自定義參數4 */
		public object arg04;
		
		/// <summary>
		/// Writes seven parallel arrays, one per column, each with one string per ability in array
		/// order.
		/// </summary>
		public static void AddJsonData(JsonData root, Ability[] abilities) {
			JsonData tempJson = createArrayJson(root, "ability");
			for (int i = 0; i < abilities.Length; i++) {
				tempJson.Add(abilities[i].ability.ToString());
			}
			
			tempJson = createArrayJson(root, "ability_probability");
			for (int i = 0; i < abilities.Length; i++) {
				tempJson.Add(abilities[i].probability.ToString());
			}
			
			tempJson = createArrayJson(root, "ability_cooldown");
			for (int i = 0; i < abilities.Length; i++) {
				tempJson.Add(abilities[i].cooldown.ToString());
			}
			
			tempJson = createArrayJson(root, "ability_arg_01");
			for (int i = 0; i < abilities.Length; i++) {
				tempJson.Add(abilities[i].arg01.ToString());
			}
			
			tempJson = createArrayJson(root, "ability_arg_02");
			for (int i = 0; i < abilities.Length; i++) {
				tempJson.Add(abilities[i].arg02.ToString());
			}
			
			tempJson = createArrayJson(root, "ability_arg_03");
			for (int i = 0; i < abilities.Length; i++) {
				tempJson.Add(abilities[i].arg03.ToString());
			}
			
			tempJson = createArrayJson(root, "ability_arg_04");
			for (int i = 0; i < abilities.Length; i++) {
				tempJson.Add(abilities[i].arg04.ToString());
			}
		}
		
		/// <summary>
		/// Replaces root[key] with a new JsonData and returns it so the caller can append elements.
		/// </summary>
		private static JsonData createArrayJson(JsonData root, string key) {
			return root[key] = new JsonData();
		}
	}
	
	[System.Serializable]
	public class Trigger
	{
		public Trigger() {
		}
		
		/// <summary>
		/// A missing trigger_logic defaults to And. arg05 is read as a string, unlike the other
		/// four args, which keep their raw JSON values.
		/// </summary>
		public Trigger(JsonData json) {
			group = JsonToValue.String(json, "trigger_group", string.Empty);
			timing = (enumTriggerTiming)BtConst.StringToEnum(typeof(enumTriggerTiming), enumTriggerTiming.None, JsonToValue.String(json, "trigger", string.Empty));
			cooldown = JsonToValue.Float(json, "trigger_cooldown", 0);
			arg01 = json["trigger_arg_01"];
			arg02 = json["trigger_arg_02"];
			arg03 = json["trigger_arg_03"];
			arg04 = json["trigger_arg_04"];
			arg05 = JsonToValue.String(json, "trigger_arg_05", string.Empty);
			nextLogic = (enumLogic)BtConst.StringToEnum(typeof(enumLogic), enumLogic.And, JsonToValue.String(json, "trigger_logic", string.Empty));
		}
		
		/** Trigger所屬群組 */
		public string group;
		/** Trigger時機 */
		public enumTriggerTiming timing;
		/** Trigger冷卻時間 */
		public float cooldown;
		/** Trigger自定義參數1 */
		public object arg01;
		/** Trigger自定義參數2 */
		public object arg02;
		/** Trigger自定義參數3 */
		public object arg03;
		/** Trigger自定義參數4 */
		public object arg04;
		/** Trigger自定義參數5 */
		public object arg05;
		/** Trigger在同一群組中，下一個Trigger與其本身的邏輯關係 */
		public enumLogic nextLogic;
		
		/// <summary>
		/// Writes nine parallel arrays keyed by the same column names the constructor reads, one
		/// element per trigger.
		/// </summary>
		public static void AddJsonData(JsonData root, Trigger[] triggers) {
			JsonData tempJson = createArrayJson(root, "trigger_group");
			for (int i = 0; i < triggers.Length; i++) {
				tempJson.Add(triggers[i].group);
			}
			
			tempJson = createArrayJson(root, "trigger");
			for (int i = 0; i < triggers.Length; i++) {
				tempJson.Add(triggers[i].timing.ToString());
			}
			
			tempJson = createArrayJson(root, "trigger_cooldown");
			for (int i = 0; i < triggers.Length; i++) {
				tempJson.Add(triggers[i].cooldown.ToString());
			}
			
			tempJson = createArrayJson(root, "trigger_arg_01");
			for (int i = 0; i < triggers.Length; i++) {
				tempJson.Add(triggers[i].arg01.ToString());
			}
			
			tempJson = createArrayJson(root, "trigger_arg_02");
			for (int i = 0; i < triggers.Length; i++) {
				tempJson.Add(triggers[i].arg02.ToString());
			}
			
			tempJson = createArrayJson(root, "trigger_arg_03");
			for (int i = 0; i < triggers.Length; i++) {
				tempJson.Add(triggers[i].arg03.ToString());
			}
			
			tempJson = createArrayJson(root, "trigger_arg_04");
			for (int i = 0; i < triggers.Length; i++) {
				tempJson.Add(triggers[i].arg04.ToString());
			}
			
			tempJson = createArrayJson(root, "trigger_arg_05");
			for (int i = 0; i < triggers.Length; i++) {
				tempJson.Add(triggers[i].arg05.ToString());
			}
			
			tempJson = createArrayJson(root, "trigger_logic");
			for (int i = 0; i < triggers.Length; i++) {
				tempJson.Add(triggers[i].nextLogic.ToString());
			}
		}
		
		private static JsonData createArrayJson(JsonData root, string key) {
			return root[key] = new JsonData();
		}
	}
	
	[System.Serializable]
	public class Order : IBattleOrder
	{
		/// <summary>
		/// Every other constructor runs this one first, so orderCategories exists before categories
		/// are added or copied.
		/// </summary>
		public Order() {
			orderCategories = new List<string>();
		}
		
		public Order(JsonData json)
			: this() {
			
			group = JsonToValue.String(json, "order_group", string.Empty);
			type = (enumOrder)BtConst.StringToEnum(typeof(enumOrder), enumOrder.None, JsonToValue.String(json, "order_type", string.Empty));
			// Each comma-separated category is added once, so "A,B,A" gives A and B.
			string[] temp = JsonToValue.String(json, "order_category", string.Empty).Split(',');
			for (int i = 0; i < temp.Length; i++) {
				if (!orderCategories.Contains(temp[i])) {
					orderCategories.Add(temp[i]);
				}
			}
			orderTarget = (enumTarget)BtConst.StringToEnum(typeof(enumTarget), enumTarget.None, JsonToValue.String(json, "order_target", string.Empty));
			refTarget = (enumRefTarget)BtConst.StringToEnum(typeof(enumRefTarget), enumRefTarget.None, JsonToValue.String(json, "order_ref_target", string.Empty));
			refArg = (enumRefArg)BtConst.StringToEnum(typeof(enumRefArg), enumRefArg.None, JsonToValue.String(json, "order_ref_arg", string.Empty));
			refRate = JsonToValue.Float(json, "order_ref_rate", 0);
			refConst = JsonToValue.Float(json, "order_ref_const", 0);
			// Missing args stay null, and AddJsonData writes those as empty strings.
			arg01 = json.Keys.Contains("order_arg_01") ? json["order_arg_01"] : null;
			arg02 = json.Keys.Contains("order_arg_02") ? json["order_arg_02"] : null;
		}
		
		/// <summary>
		/// The order an attack pattern sends by default: damage of the sender's attack to the
		/// current target, marked with the "Attack" category. A new order each time, so changing
		/// one changes no other.
		/// </summary>
		public static Order OnAttack {
			get {
				Order order = new Order();
				order.type = enumOrder.Damage;
				order.orderTarget = enumTarget.Current;
				order.refArg = enumRefArg.ATK;
				order.refRate = 1f;
				order.addCategory("Attack");
				return order;
			}
		}
		
		/// <summary>
		/// Goes through this() so the category list exists before copyFrom clears and refills it.
		/// </summary>
		public Order(Order other)
			: this() {
			copyFrom(other);
		}
		
		/** Order所屬群組 */
		public string group;
		/** Order種類 */
		public enumOrder type;
		/** Order目標 */
		public enumTarget orderTarget;
		
		/** Order依據對象 */
		public enumRefTarget refTarget;
		/** Order依據參數 */
		public enumRefArg refArg;
		/** Order依據比例 */
		public float refRate;
		/** Order依據常數 */
		public float refConst;
		
		/** Order自定義參數1 */
		public object arg01;
		/** Order自定義參數2 */
		public object arg02;
		/** Order被標記的類別，單位可使用Branch Skill的OrderDoSkill Order與obj_order的OrderBuff Order檔測 */
		private List<string> orderCategories;
		
		/// <summary>
		/// Writes ten parallel arrays, one element per order. Each order's categories are joined
		/// with commas into a single string.
		/// </summary>
		public static void AddJsonData(JsonData root, Order[] orders) {
			JsonData tempJson = createArrayJson(root, "order_group");
			for (int i = 0; i < orders.Length; i++) {
				tempJson.Add(orders[i].group);
			}
			
			tempJson = createArrayJson(root, "order_type");
			for (int i = 0; i < orders.Length; i++) {
				tempJson.Add(orders[i].type.ToString());
			}
			
			tempJson = createArrayJson(root, "order_category");
			for (int i = 0; i < orders.Length; i++) {
				string categories = string.Empty;
				for (int index = 0; index < orders[i].orderCategories.Count; index++) {
					categories += orders[i].orderCategories[index];
					if (index < orders[i].orderCategories.Count - 1) {
						categories += ",";
					}
				}
				tempJson.Add(categories);
			}
			
			tempJson = createArrayJson(root, "order_target");
			for (int i = 0; i < orders.Length; i++) {
				tempJson.Add(orders[i].orderTarget.ToString());
			}
			
			tempJson = createArrayJson(root, "order_ref_target");
			for (int i = 0; i < orders.Length; i++) {
				tempJson.Add(orders[i].refTarget.ToString());
			}
			
			tempJson = createArrayJson(root, "order_ref_arg");
			for (int i = 0; i < orders.Length; i++) {
				tempJson.Add(orders[i].refArg.ToString());
			}
			
			tempJson = createArrayJson(root, "order_ref_rate");
			for (int i = 0; i < orders.Length; i++) {
				tempJson.Add(orders[i].refRate.ToString());
			}
			
			tempJson = createArrayJson(root, "order_ref_const");
			for (int i = 0; i < orders.Length; i++) {
				tempJson.Add(orders[i].refConst.ToString());
			}
			
			tempJson = createArrayJson(root, "order_arg_01");
			for (int i = 0; i < orders.Length; i++) {
				tempJson.Add(orders[i].arg01 != null ? orders[i].arg01.ToString() : string.Empty);
			}
			
			tempJson = createArrayJson(root, "order_arg_02");
			for (int i = 0; i < orders.Length; i++) {
				tempJson.Add(orders[i].arg02 != null ? orders[i].arg02.ToString() : string.Empty);
			}
		}
		
		private static JsonData createArrayJson(JsonData root, string key) {
			return root[key] = new JsonData();
		}
		
		/// <summary>
		/// A category that is already present is ignored, so the list holds no duplicates.
		/// </summary>
		public void addCategory(string category) {
			if (!orderCategories.Contains(category)) {
				orderCategories.Add(category);
			}
		}
		
		/// <summary>
		/// As with the buff-level check, the literal None never matches.
		/// </summary>
		public bool hasCategory(string category) {
			if (category == "None") {
				return false;
			}
			return orderCategories.Contains(category);
		}
		
		public string[] getCategories() {
			return orderCategories.ToArray();
		}
		
		/// <summary>
		/// Copies every field. The category list gets its own copy of the contents, while arg01 and
		/// arg02 refer to the same objects as other's.
		/// </summary>
		public void copyFrom(Order other) {
			this.group = other.group;
			this.type = other.type;
			this.orderTarget = other.orderTarget;
			this.refTarget = other.refTarget;
			this.refArg = other.refArg;
			this.refRate = other.refRate;
			this.refConst = other.refConst;
			this.arg01 = other.arg01;
			this.arg02 = other.arg02;
			this.orderCategories.Clear();
			this.orderCategories.AddRange(other.orderCategories);
		}
	}
	
	/// <summary>
	/// One scaling rule: which value it scales and how much it adds per level.
	/// </summary>
	private class LevelUp
	{
		public LevelUp() {
		}
		
		public enumBuffLevel levelTarget;
		public float levelAmount;
	}
}
