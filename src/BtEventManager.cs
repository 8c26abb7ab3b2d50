/*
 * Keeps a single shared FIFO of BtEvent objects and resolves them in order when excuteEvents is
 * called. For each event, excuteEvent fixes the targets once and computes one base value from the
 * sender. It then runs every target through apply, which branches on the order type and calls the
 * Resist, Ignore, Shield and Share helpers; these record what they did in the event's
 * AbilityEffectInfo. Only after all targets are handled are the sender's keeper (SendEvent) and
 * each accepted target's keeper (ReceiveEvent) notified, so triggers see finished results.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queue and executor of the PvP buff system's events. Attacks and buffs add events; the game
/// manager calls excuteEvents once per game frame, which resolves each event's targets, lets the
/// sender's Increase and the targets' Resist, Ignore and Shield abilities shape the value, hands
/// the result to the target actors and then tells the keepers so their triggers can answer.
/// Events that answers add are run in the same call. The newest events are kept in latests (head
/// first) for the debugger.
/// </summary>
public class BtEventManager
{
	/// <summary>
	/// Length of the debugger history: when an insert makes it 11 entries long, the oldest (last)
	/// entry is removed.
	/// </summary>
	private const int maxLatests = 10;
	/// <summary>
	/// Guards against triggers answering each other forever within one frame.
	/// </summary>
	private const int maxEventsPerFrame = 1000;

	/// <summary>
	/// Created on the first getRuntime call and then shared by every caller; clear empties it but
	/// keeps the same instance.
	/// </summary>
	private static BtEventManager _instance;

	/// <summary>
	/// Newest first; only excuteEvents fills it, and only after an event has been executed, so
	/// entries carry their results.
	/// </summary>
	public List<BtEvent> latests = new List<BtEvent>();
	private Queue<BtEvent> eventQueue = new Queue<BtEvent>();

	public static BtEventManager getRuntime()
	{
		if (_instance == null) {
			_instance = new BtEventManager();
		}
		return _instance;
	}

	/// <summary>
	/// Drops queued and remembered events (a new battle starts).
	/// </summary>
	public void clear()
	{
		eventQueue.Clear();
		latests.Clear();
	}

	/// <summary>
	/// Only builds the event; it runs only after the caller passes it to addEventCache.
	/// </summary>
	public BtEvent createEvent(BtEvent.ISender sender, BuffStaticInfoObject.Order order)
	{
		return new BtEvent(sender, order);
	}

	public void addEventCache(BtEvent eventCache)
	{
		// A null event is ignored, so it never reaches excuteEvent.
		if (eventCache != null) {
			eventQueue.Enqueue(eventCache);
		}
	}

	public int getEventCount()
	{
		return eventQueue.Count;
	}

	public void excuteEvents()
	{
		int count = 0;
		// The queue count is re-read on each pass, so events enqueued by triggers during this loop
		// also count toward the cap. For example, with 1200 events in total, 1000 run and 200 are
		// dropped below.
		while (eventQueue.Count > 0 && count < maxEventsPerFrame) {
			BtEvent eventCache = eventQueue.Dequeue();
			excuteEvent(eventCache);
			latests.Insert(0, eventCache);
			if (latests.Count > maxLatests) {
				latests.RemoveAt(latests.Count - 1);
			}
			count++;
		}
		if (eventQueue.Count > 0) {
			Debug.Log("BtEventManager: too many events in one frame, " + eventQueue.Count + " dropped");
			// Leftover events are discarded, not carried over to the next frame.
			eventQueue.Clear();
		}
	}

	private void excuteEvent(BtEvent eventCache)
	{
		// Targets are looked up only when none were preset, so a caller may fill currentTargets
		// beforehand to skip the lookup.
		if (eventCache.currentTargets == null) {
			eventCache.currentTargets = BtConst.FindSenderTargets(eventCache, eventCache.order.orderTarget, eventCache.sender).ToArray();
		}
		// A null sender has no keeper, so no Increase applies and no SendEvent notification is
		// sent.
		BtBuffKeeper senderKeeper = eventCache.sender != null ? BtConst.GetSenderKeeper(eventCache.sender) : null;
		List<BtEvent.ISender> accepted = new List<BtEvent.ISender>();

		// Computed once, before the target loop, so Increase probability rolls happen once per
		// event, not once per target.
		float baseValue = getBaseValue(eventCache, senderKeeper);
		for (int i = 0; i < eventCache.currentTargets.Length; i++) {
			BtEvent.ISender target = eventCache.currentTargets[i];
			if (target == null) {
				continue;
			}
			BtBuffKeeper targetKeeper = BtConst.GetSenderKeeper(target);
			// Targets whose actor cannot take buffs are skipped and are not added to the accepted
			// list.
			if (targetKeeper != null && targetKeeper.actor != null && !targetKeeper.actor.isBuffActivatable()) {
				continue;
			}
			if (apply(eventCache, senderKeeper, target, targetKeeper, baseValue)) {
				accepted.Add(target);
			}
		}
		// Only targets for which apply returned true get a ReceiveEvent notification below.
		eventCache.acceptTargets = accepted.ToArray();

		if (senderKeeper != null) {
			senderKeeper.notifyBuffTrigger(new BtTrigger.Notification(enumTriggerTiming.SendEvent, eventCache));
		}
		for (int i = 0; i < eventCache.acceptTargets.Length; i++) {
			BtBuffKeeper keeper = BtConst.GetSenderKeeper(eventCache.acceptTargets[i]);
			if (keeper != null) {
				keeper.notifyBuffTrigger(new BtTrigger.Notification(enumTriggerTiming.ReceiveEvent, eventCache));
			}
		}
	}

	/// <summary>
	/// refRate × the reference value + refConst, raised by the sender's Increase abilities.
	/// </summary>
	private float getBaseValue(BtEvent eventCache, BtBuffKeeper senderKeeper)
	{
		BuffStaticInfoObject.Order order = eventCache.order;
		if (senderKeeper != null) {
			BtBuff[] buffs = senderKeeper.getBuffsByAbility(enumAbility.Increase);
			for (int i = 0; i < buffs.Length; i++) {
				BuffStaticInfoObject.Ability[] abilities = buffs[i].getAbilities(enumAbility.Increase);
				for (int j = 0; j < abilities.Length; j++) {
					if (!matches(abilities[j], order)) {
						continue;
					}
					// The probability is a 0..1 fraction compared with a 0..100 roll: with 0.3
					// plus an addition of 0.1, a roll below 40 passes.
					float probability = abilities[j].probability + buffs[i].getAddition(enumBuffLevel.ability_probability);
					if (BtConst.Random(0, 100) >= probability * 100f) {
						continue;
					}
					// Increase adds its level additions to the order's refRate and refConst before
					// the formula below is applied.
					order.refRate += buffs[i].data.getAddition(enumBuffLevel.order_ref_rate, buffs[i].level);
					order.refConst += buffs[i].data.getAddition(enumBuffLevel.order_ref_const, buffs[i].level);
					BtEvent.AbilityEffectInfo info = eventCache.setAbilityEffectInfo(enumAbility.Increase, senderKeeper);
					info.increaseBuffData = buffs[i].data;
					info.increaseBuffLevel = buffs[i].level;
					info.buffs = appendBuff(info.buffs, buffs[i]);
				}
			}
		}
		float reference = 1f;
		// With no reference argument and a refRate of 0, the result is just refConst: refRate 0
		// and refConst 50 give 50. With refRate 1.5, a reference of 200 and refConst 10, the
		// result is 310.
		if (order.refArg != enumRefArg.None || order.refRate != 0) {
			reference = BtConst.GetReferenceValue(eventCache.sender, order.refArg);
		}
		return reference * order.refRate + order.refConst;
	}

	/// <summary>
	/// arg01 names the order type and arg02 the category an ability reacts to; None or empty
	/// means any.
	/// </summary>
	private static bool matches(BuffStaticInfoObject.Ability ability, BuffStaticInfoObject.Order order)
	{
		string orderName = BtConst.ToString(ability.arg01, BtConst.None);
		if (orderName != BtConst.None && orderName != order.type.ToString()) {
			return false;
		}
		string category = BtConst.ToString(ability.arg02, BtConst.None);
		if (category != BtConst.None && !order.hasCategory(category)) {
			return false;
		}
		return true;
	}

	private static BtBuff[] appendBuff(BtBuff[] buffs, BtBuff buff)
	{
		// info.buffs must not be null here, because List's constructor throws on a null
		// collection; each call builds a new array one longer than before.
		List<BtBuff> list = new List<BtBuff>(buffs);
		list.Add(buff);
		return list.ToArray();
	}

	/// <summary>
	/// The rate left after the target's Resist abilities (1 = not resisted).
	/// </summary>
	private float getResistRate(BtEvent eventCache, BtBuffKeeper targetKeeper)
	{
		// Matching Resist abilities multiply the rate: 0.5 and then 0.4 leave 0.2. A negative
		// arg03 counts as 0, which cancels the value completely.
		float rate = 1f;
		if (targetKeeper == null) {
			return rate;
		}
		BtBuff[] buffs = targetKeeper.getBuffsByAbility(enumAbility.Resist);
		for (int i = 0; i < buffs.Length; i++) {
			BuffStaticInfoObject.Ability[] abilities = buffs[i].getAbilities(enumAbility.Resist);
			for (int j = 0; j < abilities.Length; j++) {
				if (!matches(abilities[j], eventCache.order)) {
					continue;
				}
				float probability = abilities[j].probability + buffs[i].getAddition(enumBuffLevel.ability_probability);
				int dice = BtConst.Random(0, 100);
				BtBuffSystemDebuger.Log(BtBuffSystemDebuger.LogType.ResistDiceValue, "Resist dice " + dice + " / " + (probability * 100f));
				if (dice >= probability * 100f) {
					continue;
				}
				float resultRate = BtConst.ToFloat(abilities[j].arg03, 0f) + buffs[i].getAddition(enumBuffLevel.ability_arg_03);
				rate *= Mathf.Max(resultRate, 0f);
				BtEvent.AbilityEffectInfo info = eventCache.setAbilityEffectInfo(enumAbility.Resist, targetKeeper);
				info.resistDiceValue = dice;
				info.resistProbability = probability;
				info.resistResultRate = rate;
				info.buffs = appendBuff(info.buffs, buffs[i]);
			}
		}
		return rate;
	}

	private bool isIgnored(BtEvent eventCache, BtBuffKeeper targetKeeper, float value)
	{
		// Ignore has no probability roll; the first matching ability ends the search.
		if (targetKeeper == null) {
			return false;
		}
		BtBuff[] buffs = targetKeeper.getBuffsByAbility(enumAbility.Ignore);
		for (int i = 0; i < buffs.Length; i++) {
			BuffStaticInfoObject.Ability[] abilities = buffs[i].getAbilities(enumAbility.Ignore);
			for (int j = 0; j < abilities.Length; j++) {
				if (matches(abilities[j], eventCache.order)) {
					BtEvent.AbilityEffectInfo info = eventCache.setAbilityEffectInfo(enumAbility.Ignore, targetKeeper);
					info.beforeIgnore = value;
					info.buffs = appendBuff(info.buffs, buffs[i]);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Shields absorb damage from their remaining value (BtBuff.Ability.value01); an emptied
	/// shield buff is removed.
	/// </summary>
	private float absorbByShield(BtEvent eventCache, BtBuffKeeper targetKeeper, float damage)
	{
		// A damage of zero or less passes through without touching any shield.
		if (targetKeeper == null || damage <= 0) {
			return damage;
		}
		float before = damage;
		BtBuff[] buffs = targetKeeper.getBuffsByAbility(enumAbility.Shield);
		bool used = false;
		// Shields are drained in the order of the buffs. With damage 60 and shields of 30 and 50,
		// the first is emptied and removed, the second drops to 20, and 0 damage remains.
		for (int i = 0; i < buffs.Length && damage > 0; i++) {
			BuffStaticInfoObject.Ability[] abilities = buffs[i].getAbilities(enumAbility.Shield);
			for (int j = 0; j < abilities.Length && damage > 0; j++) {
				if (!matches(abilities[j], eventCache.order)) {
					continue;
				}
				BtBuff.Ability shield = buffs[i].getAbilityData(abilities[j]);
				if (shield == null || shield.value01 <= 0) {
					continue;
				}
				float absorbed = Mathf.Min(shield.value01, damage);
				shield.value01 -= absorbed;
				damage -= absorbed;
				used = true;
				BtEvent.AbilityEffectInfo info = eventCache.setAbilityEffectInfo(enumAbility.Shield, targetKeeper);
				info.buffs = appendBuff(info.buffs, buffs[i]);
				if (shield.value01 <= 0) {
					targetKeeper.removeBuff(buffs[i]);
				}
			}
		}
		if (used) {
			// Before and after values are written once, after all shields have been used.
			BtEvent.AbilityEffectInfo info = eventCache.getAbilityEffectInfo(enumAbility.Shield);
			info.beforeShieldAbsorb = before;
			info.afterShieldAbsorb = damage;
		}
		return damage;
	}

	/// <summary>
	/// Splits a value between the target and the other live holders of its sharing buff; returns
	/// the part the target itself takes.
	/// </summary>
	private float share(BtEvent eventCache, enumAbility ability, BtEvent.ISender target, BtBuffKeeper targetKeeper, float value, bool isDamage)
	{
		if (targetKeeper == null) {
			return value;
		}
		BtBuff[] buffs = targetKeeper.getBuffsByAbility(ability);
		if (buffs.Length == 0) {
			return value;
		}
		// Only the first buff with the ability is used; partners are the other soldiers that hold
		// a buff with the same key.
		BtBuff buff = buffs[0];
		List<BtBuffKeeper> partners = new List<BtBuffKeeper>(BtConst.FindKeeperTargets(null, enumTarget.AllSoldier, targetKeeper.actor));
		partners.RemoveAll(x => x == null || x == targetKeeper || !x.hasBuff(buff.key));
		if (partners.Count == 0) {
			return value;
		}
		// With two partners the rate is 1/3: 90 damage gives each partner 30 through onDamaged,
		// and the target keeps 30. Partners get their share directly, without their own Resist or
		// Shield.
		float rate = 1f / (partners.Count + 1);
		BtEvent.ShareInfo shareInfo = new BtEvent.ShareInfo();
		shareInfo.baseValue = value;
		shareInfo.mainTartget = target;
		shareInfo.mainRate = rate;
		shareInfo.shareRate = rate;
		shareInfo.shartTartgets = new BtEvent.ISender[partners.Count];
		for (int i = 0; i < partners.Count; i++) {
			shareInfo.shartTartgets[i] = partners[i].eventSender;
			PVPActor partner = partners[i].actor as PVPActor;
			if (partner != null) {
				if (isDamage) {
					partner.onDamaged(eventCache, value * rate);
				} else {
					partner.onHealed(eventCache, value * rate);
				}
			}
		}
		BtEvent.AbilityEffectInfo info = eventCache.setAbilityEffectInfo(ability, targetKeeper);
		List<BtEvent.ShareInfo> infos = new List<BtEvent.ShareInfo>(info.shareInfos);
		infos.Add(shareInfo);
		info.shareInfos = infos.ToArray();
		info.buffs = appendBuff(info.buffs, buff);
		return value * rate;
	}

	private bool apply(BtEvent eventCache, BtBuffKeeper senderKeeper, BtEvent.ISender target, BtBuffKeeper targetKeeper, float baseValue)
	{
		BuffStaticInfoObject.Order order = eventCache.order;
		// The actor may be null, for a target that is not a PVPActor; its result is still recorded
		// and the target still counts as accepted.
		PVPActor actor = BtConst.SenderToActor(target) as PVPActor;
		switch (order.type) {
		case enumOrder.Damage:
		case enumOrder.ForceDamage: {
			string atkElement = eventCache.originElement;
			// ElementOrigin or an empty element means the sender's own element is used.
			if (atkElement == BtConst.ElementOrigin || string.IsNullOrEmpty(atkElement)) {
				atkElement = senderKeeper != null ? senderKeeper.getElement() : BtConst.ElementNone;
			}
			string hitElement = targetKeeper != null ? targetKeeper.getElement() : BtConst.ElementNone;
			eventCache.damageAtkElement = atkElement;
			eventCache.damageHitElement = hitElement;
			eventCache.damageElementRelation = BtConst.CheckElementRelation(atkElement, hitElement);
			// The element rate applies only when both the sender and the target have keepers;
			// otherwise it stays 1.
			float elementRate = (senderKeeper != null && targetKeeper != null) ?
				BtConst.CalculateElementRate(senderKeeper, targetKeeper, atkElement, hitElement) : 1f;
			eventCache.damageElementRateResult = elementRate;
			float damage = baseValue * elementRate;
			// ForceDamage skips Ignore, Resist, Shield and Share. For Damage, the order matters:
			// Resist lowers the damage before shields absorb it, and sharing splits only what gets
			// past the shields.
			if (order.type == enumOrder.Damage) {
				if (isIgnored(eventCache, targetKeeper, damage)) {
					damage = 0;
				} else {
					damage *= getResistRate(eventCache, targetKeeper);
					damage = absorbByShield(eventCache, targetKeeper, damage);
					damage = share(eventCache, enumAbility.ShareDamage, target, targetKeeper, damage, true);
				}
			}
			// The clamp stops a negative base value from turning damage into healing.
			damage = Mathf.Max(damage, 0);
			eventCache.damageResult = damage;
			if (actor != null) {
				actor.onDamaged(eventCache, damage);
			}
			return true;
		}
		case enumOrder.Heal:
		case enumOrder.ForceHeal: {
			float heal = baseValue;
			// ForceHeal skips Resist and Share; Heal is resisted before it is shared.
			if (order.type == enumOrder.Heal) {
				heal *= getResistRate(eventCache, targetKeeper);
				heal = share(eventCache, enumAbility.ShareHeal, target, targetKeeper, heal, false);
			}
			heal = Mathf.Max(heal, 0);
			eventCache.healResult = heal;
			if (actor != null) {
				actor.onHealed(eventCache, heal);
			}
			return true;
		}
		case enumOrder.Knock: {
			float rate = getResistRate(eventCache, targetKeeper);
			// Resist shortens the knock distance but not its duration.
			float distance = (BtConst.ToFloat(order.arg01) + (eventCache.fromBuff != null ? eventCache.fromBuff.getAddition(enumBuffLevel.order_arg_01) : 0)) * rate;
			float time = BtConst.ToFloat(order.arg02) + (eventCache.fromBuff != null ? eventCache.fromBuff.getAddition(enumBuffLevel.order_arg_02) : 0);
			// A fully resisted or non-positive distance makes the knock not accepted, so no
			// ReceiveEvent notification is sent.
			if (distance <= 0) {
				return false;
			}
			eventCache.knockDistanceResult = distance;
			eventCache.knockTimeResult = time;
			if (actor != null) {
				actor.onKnocked(eventCache, distance, time);
			}
			return true;
		}
		case enumOrder.Robbers: {
			float robbers = Mathf.Max(baseValue * getResistRate(eventCache, targetKeeper), 0);
			eventCache.robbersResult = robbers;
			if (actor != null) {
				actor.onRobbed(eventCache, robbers);
			}
			return true;
		}
		case enumOrder.AddBuff: {
			string buffKey = BtConst.ToString(order.arg01);
			if (targetKeeper == null || string.IsNullOrEmpty(buffKey)) {
				return false;
			}
			// Only a rate of 0 blocks the buff; partial resistance has no effect here, though its
			// rolls are still recorded.
			if (getResistRate(eventCache, targetKeeper) <= 0) {
				return false;
			}
			// A level from the buff that caused the event takes precedence over arg02.
			int level = eventCache.fromBuff != null ? eventCache.fromBuff.level : BtConst.ToInt(order.arg02);
			if (!DatabaseManager.getRuntime().buffDataTable.ContainsKey(buffKey)) {
				Debug.Log("DatabaseManager has not define buff [" + buffKey + "]");
				return false;
			}
			// The target counts as accepted only if the keeper took the buff.
			return targetKeeper.addBuff(new BtBuff(buffKey, level, senderKeeper, eventCache.fromBuff));
		}
		case enumOrder.RemoveBuff: {
			string buffKey = BtConst.ToString(order.arg01);
			if (targetKeeper == null || string.IsNullOrEmpty(buffKey)) {
				return false;
			}
			// arg01 is tried first as a buff key and, when the target has no such buff, as a
			// category. The target is accepted in both cases.
			if (targetKeeper.hasBuff(buffKey)) {
				targetKeeper.removeBuff(buffKey);
			} else {
				targetKeeper.removeBuffsByCategory(buffKey);
			}
			return true;
		}
		case enumOrder.Create:
			if (actor != null) {
				actor.onCreateOrder(eventCache);
			}
			return true;
		}
		// Order types not handled above leave the target not accepted.
		return false;
	}
}
