/// <summary>
/// The actor value an arena order's amount is scaled by.
/// </summary>
public enum DvdRefArg
{
	None,
	HP,
	MaxHP,
	ATK,
	Energy
}
