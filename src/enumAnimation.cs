/// <summary>
/// The animation a buff asks its holder to play ("animation" column); None plays the normal one.
/// </summary>
public enum enumAnimation
{
	None
}
