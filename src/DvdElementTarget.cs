/// <summary>
/// Selects between the Attack and Hit cases for element handling.
/// </summary>
public enum DvdElementTarget
{
	Attack,
	Hit
}
