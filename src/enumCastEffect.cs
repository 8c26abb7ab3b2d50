/// <summary>
/// The cast text a dino soul shows when its buff is cast ("cast_effect" column); the value is the
/// frame index of the cast-text sprite sheet, and None (0) shows nothing.
/// </summary>
public enum enumCastEffect
{
	None = 0
}
