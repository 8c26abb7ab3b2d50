/// <summary>
/// One command of the arena buff system on its way to its targets (see DvdEventManager).
/// </summary>
public class DvdEvent
{
	public enum OrderType
	{
		None,
		Damage,
		Heal,
		Knock,
		AddBuff,
		RemoveBuff
	}

	public DvdBuffKeeper.IActor sender;
	public DvdBuffSetting.Order order;
	public DvdBuff fromBuff;
	public DvdTrigger.Notification passingNotification;
	/// <summary>
	/// Targets chosen by the sender; when null the manager resolves order.orderTarget.
	/// </summary>
	public DvdBuffKeeper.IActor[] currentTargets;
	public float damageResult;
	public float healResult;

	public DvdEvent(DvdBuffKeeper.IActor sender, DvdBuffSetting.Order order, DvdBuff fromBuff = null, DvdTrigger.Notification passingNotification = null)
	{
		this.sender = sender;
		this.order = order != null ? new DvdBuffSetting.Order(order) : new DvdBuffSetting.Order();
		this.fromBuff = fromBuff;
		this.passingNotification = passingNotification;
	}

	public override string ToString()
	{
		return "DvdEvent " + order.type;
	}
}
