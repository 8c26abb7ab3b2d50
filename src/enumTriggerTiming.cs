/// <summary>
/// The moment a buff trigger listens for ("trigger" column). BuffAdded, BuffUpdate and
/// BuffRemoved come from the buff's own life cycle, SendEvent and ReceiveEvent from events the
/// buff holder sent or received.
/// </summary>
public enum enumTriggerTiming
{
	None,
	BuffAdded,
	BuffUpdate,
	BuffRemoved,
	SendEvent,
	ReceiveEvent
}
