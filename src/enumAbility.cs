/// <summary>
/// What a buff's ability row does; parsed by name from the "ability" column.
/// </summary>
public enum enumAbility
{
	None,
	Stunned,
	ChangeAtkPower,
	ChangeAtkSpeed,
	ChangeMoveSpeed,
	ChangeElement,
	ChangeElementRate,
	Resist,
	Increase,
	Ignore,
	Shield,
	Invalid,
	Enchant,
	PickUp,
	ShareDamage,
	ShareHeal
}
