/// <summary>
/// When a dino soul's cast is shown ("cast_moment" column).
/// </summary>
public enum enumCastTiming
{
	None,
	Moment,
	DurationStart,
	DurationEnd
}
