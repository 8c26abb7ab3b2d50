/// <summary>The states of a production slot's display (and of its bonus-hour part: idle or processing).</summary>
public enum DisplayState
{
	idle,
	preview,
	processing,
	collecting,
	confirming,
	locked
}
