/// <summary>
/// Whose value an order's amount refers to ("order_ref_target" column).
/// </summary>
public enum enumRefTarget
{
	None,
	BuffMaster,
	BuffOrigin,
	EventSender,
	EventCurrent,
	Current
}
