using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One buff instance of the PvP buff system, living in a BtBuffKeeper. Its static data comes from
/// DatabaseManager.buffDataTable by key, scaled by level through the level-up rows.
/// buffExecuteState: 0 new, 1 live, 2 marked for removal, 3 finished (see BtBuffKeeper).
/// Its trigger decides when the buff sends its orders as events; the holder's actor hears about
/// adding, updating, removing and casting.
/// </summary>
public class BtBuff : IBattleBuff
{
	/// <summary>
	/// Runtime state of one ability row, e.g. the shield value left (value01).
	/// </summary>
	public class Ability
	{
		public BuffStaticInfoObject.Ability info;
		public float value01;
		public float value02;

		public Ability(BuffStaticInfoObject.Ability info)
		{
			this.info = info;
		}
	}

	/// <summary>
	/// Weight of one target kind in a PickUp ability.
	/// </summary>
	public class PickUpData
	{
		public enumTarget target;
		public float weight;
	}

	public string key { get; private set; }
	public int level { get; private set; }
	public BuffStaticInfoObject data { get; private set; }

	/// <summary>
	/// The keeper holding this buff.
	/// </summary>
	public BtBuffKeeper master { get; private set; }
	/// <summary>
	/// The keeper whose unit gave the buff; the holder when added without one.
	/// </summary>
	public BtBuffKeeper origin;
	/// <summary>
	/// The buff that gave this one (for buffs added by a buff's AddBuff order).
	/// </summary>
	public BtBuff originBuff;

	public int buffExecuteState;
	/// <summary>
	/// Share of the buff left after Invalid abilities, 0..1.
	/// </summary>
	public float effectRange = 1f;
	/// <summary>
	/// Frames left; meaningful only when data.duration is not negative.
	/// </summary>
	public int remainFrames;

	private BtTrigger trigger;
	private Ability[] abilityDatas;

	public BtBuff(string key, int level = 0, BtBuffKeeper origin = null, BtBuff originBuff = null)
	{
		this.key = key;
		this.level = level;
		this.origin = origin;
		this.originBuff = originBuff;
		data = BtConst.GetBuffData(key);
		trigger = new BtTrigger(this);
		createAbilityDatas();
	}

	private void createAbilityDatas()
	{
		abilityDatas = new Ability[data.abilities.Length];
		for (int i = 0; i < abilityDatas.Length; i++) {
			abilityDatas[i] = new Ability(data.abilities[i]);
			if (data.abilities[i].ability == enumAbility.Shield) {
				// The shield starts full: arg03 is its capacity, raised by level.
				abilityDatas[i].value01 = BtConst.ToFloat(data.abilities[i].arg03) + getAddition(enumBuffLevel.ability_arg_03);
			}
		}
	}

	public void setBuffKeeper(BtBuffKeeper keeper)
	{
		master = keeper;
	}

	/// <summary>
	/// Back to a fresh state: full duration, full shields, trigger ready.
	/// </summary>
	public void reset()
	{
		buffExecuteState = 0;
		effectRange = 1f;
		remainFrames = durationFrames();
		trigger.resetCooldown();
		createAbilityDatas();
	}

	private int durationFrames()
	{
		if (data.duration < 0) {
			return -1;
		}
		return Mathf.CeilToInt(data.getAddition(enumBuffLevel.duration, level) * PVPGameManager.gameFrame);
	}

	/// <summary>
	/// The part of a value that comes from the level (the base is in data).
	/// </summary>
	public float getAddition(enumBuffLevel levelTarget)
	{
		return data.getLevelTotalAmount(levelTarget, level);
	}

	public BuffStaticInfoObject.Ability[] getAbilities(enumAbility ability)
	{
		List<BuffStaticInfoObject.Ability> list = new List<BuffStaticInfoObject.Ability>();
		for (int i = 0; i < data.abilities.Length; i++) {
			if (data.abilities[i].ability == ability) {
				list.Add(data.abilities[i]);
			}
		}
		return list.ToArray();
	}

	public Ability getAbilityData(BuffStaticInfoObject.Ability ability)
	{
		for (int i = 0; i < abilityDatas.Length; i++) {
			if (abilityDatas[i].info == ability) {
				return abilityDatas[i];
			}
		}
		return null;
	}

	public bool hasAbility(enumAbility ability)
	{
		if (ability == enumAbility.None) {
			return false;
		}
		for (int i = 0; i < data.abilities.Length; i++) {
			if (data.abilities[i].ability == ability) {
				return true;
			}
		}
		return false;
	}

	public bool hasAdaptCategory(string category)
	{
		return data.hasCategory(category);
	}

	public BtTrigger getTrigger()
	{
		return trigger;
	}

	public void timeElapsed(int deltaFrame)
	{
		if (data.duration >= 0 && remainFrames > 0) {
			remainFrames -= deltaFrame;
		}
		trigger.timeElapsed(deltaFrame);
	}

	public void notifyTrigger(BtTrigger.Notification notification)
	{
		if (buffExecuteState != 1) {
			return;
		}
		if (trigger.notify(notification)) {
			execute(notification);
		}
	}

	public void onBuffAdded()
	{
		if (master != null && master.actor != null) {
			master.actor.onBuffAdded(this);
			cast(data.duration < 0 || data.duration > 0 ? enumCastType.DurationStart : enumCastType.Moment);
		}
		if (trigger.notify(new BtTrigger.Notification(enumTriggerTiming.BuffAdded))) {
			execute(null);
		}
	}

	public void onBuffUpdate(int deltaFrame)
	{
		if (master != null && master.actor != null) {
			master.actor.onBuffUpdate(this);
		}
		if (trigger.notify(new BtTrigger.Notification(enumTriggerTiming.BuffUpdate))) {
			execute(null);
		}
	}

	public void onBuffRemoved()
	{
		if (trigger.notify(new BtTrigger.Notification(enumTriggerTiming.BuffRemoved))) {
			execute(null);
		}
		if (master != null && master.actor != null) {
			master.actor.onBuffRemoved(this);
			if (data.duration != 0) {
				cast(enumCastType.DurationEnd);
			}
		}
	}

	/// <summary>
	/// Ends the buff without callbacks (it was replaced in place).
	/// </summary>
	public void removeBuffSilence()
	{
		buffExecuteState = 3;
	}

	/// <summary>
	/// The buff already held absorbs a new copy: the higher level wins, the time starts again and
	/// the newer origin is kept.
	/// </summary>
	public void resetAndExtend(BtBuff other)
	{
		level = Mathf.Max(level, other.level);
		if (other.origin != null) {
			origin = other.origin;
		}
		remainFrames = durationFrames();
		createAbilityDatas();
	}

	/// <summary>
	/// This buff takes the place of old one and carries on as a live buff.
	/// </summary>
	public void replaceAndExtend(BtBuff old)
	{
		level = Mathf.Max(level, old.level);
		remainFrames = durationFrames();
		buffExecuteState = 1;
		createAbilityDatas();
	}

	private void cast(enumCastType castType)
	{
		if (data.soulCastEffect == enumCastEffect.None && data.soulCastTiming == enumCastTiming.None) {
			return;
		}
		BtEvent.ISender sender = BtConst.ActorToSender(master.actor);
		List<BtEvent.ISender> targets = data.soulCastEffectTarget == enumTarget.None ?
			new List<BtEvent.ISender>() : BtConst.FindSenderTargets(null, data.soulCastEffectTarget, sender);
		BtBuff root = originBuff != null ? originBuff : this;
		BtBuffKeeper rootKeeper = root.master != null ? root.master : master;
		if (rootKeeper.actor != null) {
			rootKeeper.actor.onBuffCast(root, castType, this, master, data.soulCastEffect, data.soulCastEffectTarget, targets.ToArray());
		}
	}

	/// <summary>
	/// Sends every order of the buff as an event from the holder (or the origin, by
	/// send_event_target).
	/// </summary>
	private void execute(BtTrigger.Notification notification)
	{
		if (master == null || master.actor == null) {
			return;
		}
		BtBuffKeeper senderKeeper = (data.sendEventTarget == enumTarget.BuffOrigin && origin != null) ? origin : master;
		BtEvent.ISender sender = BtConst.ActorToSender(senderKeeper.actor);
		for (int i = 0; i < data.orders.Length; i++) {
			if (data.orders[i].type == enumOrder.None) {
				continue;
			}
			BtEvent eventCache = new BtEvent(sender, data.orders[i], this, notification);
			eventCache.order.refRate += getAddition(enumBuffLevel.order_ref_rate);
			eventCache.order.refConst += getAddition(enumBuffLevel.order_ref_const);
			BtEventManager.getRuntime().addEventCache(eventCache);
		}
	}

	public override string ToString()
	{
		return key + " LV." + level;
	}
}
