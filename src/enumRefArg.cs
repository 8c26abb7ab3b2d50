/// <summary>
/// The value an order's amount is scaled by ("order_ref_arg" column).
/// </summary>
public enum enumRefArg
{
	None,
	Count,
	MaxHouseNumber,
	HP,
	MaxHP,
	ATK,
	DPS
}
