/// <summary>
/// The kind of command an order carries out on its targets.
/// </summary>
public enum enumOrder
{
	None,
	Damage,
	ForceDamage,
	Heal,
	ForceHeal,
	Knock,
	Robbers,
	AddBuff,
	RemoveBuff,
	Create
}
