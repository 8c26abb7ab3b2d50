/// <summary>
/// How an arena buff cast is reported to its holder.
/// </summary>
public enum DvdCastType
{
	Moment,
	DurationStart,
	DurationEnd
}
