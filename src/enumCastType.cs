/// <summary>
/// How a buff cast is reported to its holder: a one-off effect, or the start or end of a lasting one.
/// </summary>
public enum enumCastType
{
	Moment,
	DurationStart,
	DurationEnd
}
