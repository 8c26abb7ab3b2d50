/// <summary>
/// What an arena buff's ability row does; parsed by name from the "ability" column.
/// </summary>
public enum DvdAbility
{
	None,
	Stunned,
	ChangeAtkPower,
	ChangeAtkSpeed,
	ChangeMoveSpeed,
	ChangeDefenseRate,
	ChangeElement,
	ChangeElementRate,
	Invalid,
	PickUp
}
