/// <summary>
/// Which side of a hit a ChangeElementRate ability applies to.
/// </summary>
public enum enumElementTarget
{
	Attack,
	Hit
}
