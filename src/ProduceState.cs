/// <summary>The states of a healing shrine slot's display.</summary>
public enum ProduceState
{
	IDLE,
	PROCESSING,
	COMPLETE,
	LOCKED
}
