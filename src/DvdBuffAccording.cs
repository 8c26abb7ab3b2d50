/// <summary>
/// What an arena Invalid ability compares against: a buff serial, a category or an ability name.
/// </summary>
public enum DvdBuffAccording
{
	None,
	Serial,
	Category,
	Ability
}
