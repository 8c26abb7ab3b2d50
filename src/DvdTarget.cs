/// <summary>
/// Target selectors of the arena buff system.
/// </summary>
public enum DvdTarget
{
	None,
	BuffMaster,
	BuffOrigin,
	EventSender,
	EventCurrent,
	Current,
	Self,
	Opponent,
	All
}
