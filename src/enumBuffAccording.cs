/// <summary>
/// What an Invalid ability compares against: a buff serial, a category or an ability name.
/// </summary>
public enum enumBuffAccording
{
	None,
	Serial,
	Category,
	Ability
}
