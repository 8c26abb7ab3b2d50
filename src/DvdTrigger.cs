/// <summary>
/// Decides when an arena buff fires its orders. Every trigger row of the buff is checked on its
/// own, and the buff fires when one of them matches; then it waits trigger_cooldown seconds
/// (plus the level addition).
/// </summary>
public class DvdTrigger
{
	public enum Timing
	{
		None,
		BuffAdded,
		BuffUpdate,
		BuffRemoved,
		SendEvent,
		ReceiveEvent
	}

	public class Notification
	{
		public Timing timing;
		public DvdEvent eventCache;

		public Notification(Timing timing, DvdEvent eventCache = null)
		{
			this.timing = timing;
			this.eventCache = eventCache;
		}
	}

	private DvdBuff buff;
	private int cooldownFrame;

	public DvdTrigger(DvdBuff buff)
	{
		this.buff = buff;
	}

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
			cooldownFrame = System.Math.Max(cooldownFrame - deltaFrame, 0);
		}
	}

	public bool notify(Notification notification)
	{
		if (notification == null || cooldownFrame > 0) {
			return false;
		}
		DvdBuffSetting.Trigger[] triggers = buff.data.triggers;
		for (int i = 0; i < triggers.Length; i++) {
			if (check(triggers[i], notification)) {
				float seconds = buff.data.getAddition(DvdBuffLevel.trigger_cooldown, buff.level);
				cooldownFrame = (int)(seconds * DVDGameManager.gameFrame);
				return true;
			}
		}
		return false;
	}

	private bool check(DvdBuffSetting.Trigger trigger, Notification notification)
	{
		if (trigger.timing == Timing.None || trigger.timing != notification.timing) {
			return false;
		}
		if (notification.eventCache != null) {
			string orderName = DvdConst.ToString(trigger.arg01, DvdConst.None);
			if (orderName != DvdConst.None && orderName != notification.eventCache.order.type.ToString()) {
				return false;
			}
		}
		float probability = DvdConst.ToFloat(trigger.arg02, 1f);
		if (probability < 1f) {
			return DvdConst.Random(0, 100) < probability * 100f;
		}
		return true;
	}
}
