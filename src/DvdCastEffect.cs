/// <summary>
/// The cast text shown when an arena buff is cast; the value is the frame index of the cast-text
/// sprite sheet, and None (0) shows nothing.
/// </summary>
public enum DvdCastEffect
{
	None = 0
}
