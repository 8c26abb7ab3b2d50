/*
 * Runs one buff through its life. The constructor looks up the setting and makes a trigger, the
 * keeper attaches itself with setBuffKeeper, and reset sets Ready, the full duration and a cleared
 * cooldown. timeElapsed counts down the frames and the cooldown. When a notification or lifecycle
 * hook fires the trigger, execute queues one DvdEvent per order, and the hooks and cast report to
 * the holder's actor or to the actor of the buff that created this one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One buff instance of the arena buff system, living in a DvdBuffKeeper. Its static data comes
/// from DatabaseManager.dvdBuffSettings by key, scaled by level. Its trigger decides when it
/// sends its orders as events; the holder's actor hears about adding, updating, removing and
/// casting.
/// </summary>
public class DvdBuff : IBattleBuff
{
	public enum ExecuteState
	{
		Ready,
		Execution,
		Removing,
		Removed
	}

	public class PickUpData
	{
		public DvdTarget target;
		public float weight;
	}

	public string key { get; private set; }
	public int level { get; private set; }
	public DvdBuffSetting data { get; private set; }
	public DvdBuffKeeper master { get; private set; }
	public DvdBuffKeeper origin;
	/// <summary>
	/// The buff whose order created this one; cast reports through it.
	/// </summary>
	public DvdBuff originBuff;
	public ExecuteState buffExecuteState;
	public float effectRange = 1f;
	/// <summary>
	/// Frames left, or -1 when the buff has no time limit.
	/// </summary>
	public int remainFrames;

	private DvdTrigger trigger;

	public DvdBuff(string key, int level = 0)
	{
		this.key = key;
		this.level = level;
		data = DvdConst.GetBuffData(key);
		trigger = new DvdTrigger(this);
	}

	public void setBuffKeeper(DvdBuffKeeper keeper)
	{
		master = keeper;
	}

	public void reset()
	{
		buffExecuteState = ExecuteState.Ready;
		effectRange = 1f;
		remainFrames = durationFrames();
		trigger.resetCooldown();
	}

	/// <summary>
	/// Example: duration 2 with one duration level-up of 0.5 at level 2 gives 3 seconds, times
	/// gameFrame, rounded up.
	/// </summary>
	private int durationFrames()
	{
		if (data.duration < 0) {
			return -1;
		}
		return Mathf.CeilToInt(data.getAddition(DvdBuffLevel.duration, level) * DVDGameManager.gameFrame);
	}

	/// <summary>
	/// The part of a value that comes from the level.
	/// </summary>
	public float getAddition(DvdBuffLevel levelTarget)
	{
		return data.getLevelTotalAmount(levelTarget, level);
	}

	public DvdBuffSetting.Ability[] getAbilities(DvdAbility ability)
	{
		List<DvdBuffSetting.Ability> list = new List<DvdBuffSetting.Ability>();
		for (int i = 0; i < data.abilities.Length; i++) {
			if (data.abilities[i].ability == ability) {
				list.Add(data.abilities[i]);
			}
		}
		return list.ToArray();
	}

	public bool hasAbility(DvdAbility ability)
	{
		if (ability == DvdAbility.None) {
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

	public DvdTrigger getTrigger()
	{
		return trigger;
	}

	public void timeElapsed(int deltaFrame)
	{
		// Unlimited or finished buffs stop counting, and a count can drop below zero by part of
		// deltaFrame; the trigger cooldown runs on regardless.
		if (data.duration >= 0 && remainFrames > 0) {
			remainFrames -= deltaFrame;
		}
		trigger.timeElapsed(deltaFrame);
	}

	public void notifyTrigger(DvdTrigger.Notification notification)
	{
		// The lifecycle hooks below call the trigger without this state check.
		if (buffExecuteState != ExecuteState.Execution) {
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
			// Zero duration casts as a Moment; any other duration, negative included, casts as
			// DurationStart, paired with DurationEnd in onBuffLastRemoved.
			cast(data.duration != 0 ? DvdCastType.DurationStart : DvdCastType.Moment);
		}
		if (trigger.notify(new DvdTrigger.Notification(DvdTrigger.Timing.BuffAdded))) {
			execute(null);
		}
	}

	public void onBuffUpdate(int deltaFrame)
	{
		if (master != null && master.actor != null) {
			master.actor.onBuffUpdate(this);
		}
		if (trigger.notify(new DvdTrigger.Notification(DvdTrigger.Timing.BuffUpdate))) {
			execute(null);
		}
	}

	/// <summary>
	/// Called for every removed instance.
	/// </summary>
	public void onBuffRemoved()
	{
		// The BuffRemoved trigger fires before the actor hears of the removal.
		if (trigger.notify(new DvdTrigger.Notification(DvdTrigger.Timing.BuffRemoved))) {
			execute(null);
		}
		if (master != null && master.actor != null) {
			master.actor.onBuffRemoved(this);
		}
	}

	/// <summary>
	/// Called when the last instance of the key goes.
	/// </summary>
	public void onBuffLastRemoved()
	{
		if (master != null && master.actor != null && data.duration != 0) {
			cast(DvdCastType.DurationEnd);
		}
	}

	public void removeBuffSilence()
	{
		buffExecuteState = ExecuteState.Removed;
	}

	/// <summary>
	/// Merges a repeat add of the same key into this instance: it takes the higher level and the
	/// newer origin if one is set, and restarts the duration from that level; state and cooldown
	/// stay as they are.
	/// </summary>
	public void resetAndExtend(DvdBuff other)
	{
		level = Mathf.Max(level, other.level);
		if (other.origin != null) {
			origin = other.origin;
		}
		remainFrames = durationFrames();
	}

	/// <summary>
	/// This new instance takes over from old with the higher level, a fresh duration and Execution
	/// state; origin is not carried over.
	/// </summary>
	public void replaceAndExtend(DvdBuff old)
	{
		level = Mathf.Max(level, old.level);
		remainFrames = durationFrames();
		buffExecuteState = ExecuteState.Execution;
	}

	private void cast(DvdCastType castType)
	{
		if (data.castEffect == DvdCastEffect.None) {
			return;
		}
		// The root is the creating buff if there is one. Its keeper is used unless it has none,
		// and the cast still names this buff, and this holder's actor as its target.
		DvdBuff root = originBuff != null ? originBuff : this;
		DvdBuffKeeper rootKeeper = root.master != null ? root.master : master;
		if (rootKeeper.actor != null) {
			rootKeeper.actor.onBuffCast(root, castType, this, master, data.castEffect, DvdTarget.BuffMaster, new DvdBuffKeeper.IActor[] { master.actor });
		}
	}

	private void execute(DvdTrigger.Notification notification)
	{
		if (master == null || master.actor == null) {
			return;
		}
		for (int i = 0; i < data.orders.Length; i++) {
			if (data.orders[i].type == DvdEvent.OrderType.None) {
				continue;
			}
			DvdEvent eventCache = new DvdEvent(master.actor, data.orders[i], this, notification);
			// The event holds its own copy of the order, so these additions leave the setting
			// untouched. For example, refRate 0.5 with an order_ref_rate level-up of 0.1 at level
			// 3 becomes 0.8.
			eventCache.order.refRate += getAddition(DvdBuffLevel.order_ref_rate);
			eventCache.order.refConst += getAddition(DvdBuffLevel.order_ref_const);
			DvdEventManager.getRuntime().addEventCache(eventCache);
		}
	}

	public override string ToString()
	{
		return key + " LV." + level;
	}
}
