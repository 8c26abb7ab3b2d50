/*
 * Holds one shared queue of buff events and drains it in excuteEvents. Events that triggers
 * enqueue while the queue drains join the same pass and count against the cap. For each event,
 * every live target is handled by order type and collected if it accepts. Afterwards, the sender's
 * keeper gets a SendEvent notification and each accepted target's keeper gets a ReceiveEvent one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queue and executor of the arena buff system's events. DVDGameManager calls excuteEvents once
/// per game frame: each event's targets are resolved, its value is refRate × the reference value
/// + refConst, damage is scaled by the element rate and the target's ChangeDefenseRate, and the
/// result goes to the target actors; then the keepers' triggers hear about it.
/// </summary>
public class DvdEventManager
{
	/// <summary>
	/// Cap on events run per excuteEvents call; whatever remains past it is logged and discarded.
	/// </summary>
	private const int maxEventsPerFrame = 1000;
	private static DvdEventManager _instance;
	private Queue<DvdEvent> eventQueue = new Queue<DvdEvent>();

	/// <summary>
	/// Created on first use and otherwise kept; every buff queues into this one instance.
	/// </summary>
	public static DvdEventManager getRuntime()
	{
		if (_instance == null) {
			_instance = new DvdEventManager();
		}
		return _instance;
	}

	public void clear()
	{
		eventQueue.Clear();
	}

	public void addEventCache(DvdEvent eventCache)
	{
		if (eventCache != null) {
			eventQueue.Enqueue(eventCache);
		}
	}

	public void excuteEvents()
	{
		int count = 0;
		while (eventQueue.Count > 0 && count < maxEventsPerFrame) {
			excuteEvent(eventQueue.Dequeue());
			count++;
		}
		if (eventQueue.Count > 0) {
			Debug.Log("DvdEventManager: too many events in one frame, " + eventQueue.Count + " dropped");
			eventQueue.Clear();
		}
	}

	private void excuteEvent(DvdEvent eventCache)
	{
		// A target list set by the sender is kept; otherwise the order's selector is resolved once
		// and stored on the event.
		if (eventCache.currentTargets == null) {
			eventCache.currentTargets = DvdConst.FindTargets(eventCache, eventCache.order.orderTarget, eventCache.sender).ToArray();
		}
		// Example: refConst 10, refArg ATK, sender ATK 200 and refRate 0.5 give 110; with refArg
		// None, refRate is ignored.
		float value = eventCache.order.refConst;
		if (eventCache.order.refArg != DvdRefArg.None) {
			value += DvdConst.GetReferenceValue(eventCache.sender, eventCache.order.refArg) * eventCache.order.refRate;
		}
		DvdBuffKeeper senderKeeper = eventCache.sender != null ? eventCache.sender.getBuffKeeper() : null;
		List<DvdBuffKeeper.IActor> accepted = new List<DvdBuffKeeper.IActor>();
		for (int i = 0; i < eventCache.currentTargets.Length; i++) {
			DvdBuffKeeper.IActor target = eventCache.currentTargets[i];
			// Null or inactive targets are skipped and get no ReceiveEvent.
			if (target == null || !target.isBuffActivatable()) {
				continue;
			}
			DvdBuffKeeper targetKeeper = target.getBuffKeeper();
			switch (eventCache.order.type) {
			case DvdEvent.OrderType.Damage: {
				// Example: an element rate of 1.5 and a ChangeDefenseRate value of 1.2 give 1.5 ×
				// 0.8 = 1.2, so 110 becomes 132. Negative rates or values clamp to 0, and
				// damageResult keeps only the last target's damage.
				float rate = 1f;
				if (senderKeeper != null && targetKeeper != null) {
					rate = DvdConst.CalculateElementRate(senderKeeper, targetKeeper, senderKeeper.getElement(), targetKeeper.getElement());
					rate *= 2f - targetKeeper.getChangeAbilityValue(DvdAbility.ChangeDefenseRate);
				}
				float damage = Mathf.Max(value * Mathf.Max(rate, 0f), 0f);
				eventCache.damageResult = damage;
				target.onDamaged(eventCache, damage);
				break;
			}
			case DvdEvent.OrderType.Heal:
				eventCache.healResult = Mathf.Max(value, 0f);
				target.onHealed(eventCache, eventCache.healResult);
				break;
			case DvdEvent.OrderType.Knock:
				target.onKnocked(eventCache, DvdConst.ToFloat(eventCache.order.arg01), DvdConst.ToFloat(eventCache.order.arg02));
				break;
			case DvdEvent.OrderType.AddBuff: {
				string buffKey = DvdConst.ToString(eventCache.order.arg01);
				if (targetKeeper == null || !DatabaseManager.getRuntime().dvdBuffSettings.ContainsKey(buffKey)) {
					continue;
				}
				// The level comes from the buff that sent the event, or else from arg02; a
				// rejected add does not count the target as accepted.
				int level = eventCache.fromBuff != null ? eventCache.fromBuff.level : DvdConst.ToInt(eventCache.order.arg02);
				DvdBuff buff = new DvdBuff(buffKey, level);
				buff.origin = senderKeeper;
				buff.originBuff = eventCache.fromBuff;
				if (!targetKeeper.addBuff(buff)) {
					continue;
				}
				target.onBuffAddedEvent(eventCache);
				break;
			}
			case DvdEvent.OrderType.RemoveBuff: {
				string buffKey = DvdConst.ToString(eventCache.order.arg01);
				if (targetKeeper == null) {
					continue;
				}
				// arg01 serves as both a key and a category, and the target is accepted even if
				// nothing was removed.
				targetKeeper.removeBuff(buffKey);
				targetKeeper.removeBuffsByCategory(buffKey);
				target.onBuffRemovedEvent(eventCache);
				break;
			}
			default:
				continue;
			}
			accepted.Add(target);
		}
		// SendEvent goes out even when no target accepted, and both notifications can queue
		// further events into the same pass.
		if (senderKeeper != null) {
			senderKeeper.notifyBuffTrigger(new DvdTrigger.Notification(DvdTrigger.Timing.SendEvent, eventCache));
		}
		for (int i = 0; i < accepted.Count; i++) {
			DvdBuffKeeper keeper = accepted[i].getBuffKeeper();
			if (keeper != null) {
				keeper.notifyBuffTrigger(new DvdTrigger.Notification(DvdTrigger.Timing.ReceiveEvent, eventCache));
			}
		}
	}
}
