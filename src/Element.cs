/// <summary>
/// A dino's or soldier's element as the client names it.
/// </summary>
public enum Element
{
	none,
	fire,
	water,
	wood
}
