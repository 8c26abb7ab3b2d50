using System.Collections.Generic;

/// <summary>
/// Decides when a buff fires its orders. The buff's trigger rows are grouped by trigger_group;
/// inside a group each row is combined with the next by its trigger_logic (And / Or), and the
/// buff fires when any group holds. After firing, the trigger waits trigger_cooldown seconds
/// (plus the level addition) before it can fire again.
/// Row arguments: arg01 an enumOrder name the event must carry, arg02 a category the event's
/// order must have, arg03 a probability in 0..1 (both filters "None" or empty mean any).
/// </summary>
public class BtTrigger
{
	/// <summary>
	/// What happened: the timing and, for event timings, the event itself.
	/// </summary>
	public class Notification
	{
		public enumTriggerTiming timing;
		public BtEvent eventCache;

		public Notification(enumTriggerTiming timing, BtEvent eventCache = null)
		{
			this.timing = timing;
			this.eventCache = eventCache;
		}
	}

	private BtBuff buff;
	private int cooldownFrame;
	private List<List<BuffStaticInfoObject.Trigger>> groups = new List<List<BuffStaticInfoObject.Trigger>>();

	public BtTrigger(BtBuff buff)
	{
		this.buff = buff;
		Dictionary<string, List<BuffStaticInfoObject.Trigger>> table = new Dictionary<string, List<BuffStaticInfoObject.Trigger>>();
		BuffStaticInfoObject.Trigger[] triggers = buff.data.triggers;
		for (int i = 0; i < triggers.Length; i++) {
			if (triggers[i].timing == enumTriggerTiming.None) {
				continue;
			}
			List<BuffStaticInfoObject.Trigger> group;
			if (!table.TryGetValue(triggers[i].group, out group)) {
				group = new List<BuffStaticInfoObject.Trigger>();
				table.Add(triggers[i].group, group);
				groups.Add(group);
			}
			group.Add(triggers[i]);
		}
	}

	/// <summary>
	/// Frames left before the trigger may fire again; 0 when ready.
	/// </summary>
	public int getCooldownFrame()
	{
		return cooldownFrame;
	}

	public void resetCooldown()
	{
		cooldownFrame = 0;
	}

	public void timeElapsed(int deltaFrame)
	{
		if (cooldownFrame > 0) {
			cooldownFrame -= deltaFrame;
			if (cooldownFrame < 0) {
				cooldownFrame = 0;
			}
		}
	}

	/// <summary>
	/// Returns true when the notification makes the buff fire, and starts the cooldown then.
	/// </summary>
	public bool notify(Notification notification)
	{
		if (notification == null || cooldownFrame > 0 || groups.Count == 0) {
			return false;
		}
		bool fired = false;
		for (int i = 0; i < groups.Count && !fired; i++) {
			fired = checkGroup(groups[i], notification);
		}
		if (fired) {
			float seconds = buff.data.triggers.Length > 0 ? buff.data.triggers[0].cooldown : 0f;
			seconds += buff.getAddition(enumBuffLevel.trigger_cooldown);
			cooldownFrame = (int)(seconds * PVPGameManager.gameFrame);
		}
		return fired;
	}

	private bool checkGroup(List<BuffStaticInfoObject.Trigger> group, Notification notification)
	{
		bool result = check(group[0], notification);
		for (int i = 1; i < group.Count; i++) {
			if (group[i - 1].nextLogic == enumLogic.Or) {
				result = result || check(group[i], notification);
			} else {
				result = result && check(group[i], notification);
			}
		}
		return result;
	}

	private bool check(BuffStaticInfoObject.Trigger trigger, Notification notification)
	{
		if (trigger.timing != notification.timing) {
			return false;
		}
		if (notification.eventCache != null) {
			string orderName = BtConst.ToString(trigger.arg01, BtConst.None);
			if (orderName != BtConst.None && orderName != notification.eventCache.order.type.ToString()) {
				return false;
			}
			string category = BtConst.ToString(trigger.arg02, BtConst.None);
			if (category != BtConst.None && !notification.eventCache.order.hasCategory(category)) {
				return false;
			}
		}
		float probability = BtConst.ToFloat(trigger.arg03, 1f) + buff.getAddition(enumBuffLevel.trigger_arg_03);
		if (probability < 1f) {
			return BtConst.Random(0, 100) < probability * 100f;
		}
		return true;
	}
}
