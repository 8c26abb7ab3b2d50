/// <summary>
/// The buff value a level-up row raises ("level_target" column).
/// </summary>
public enum enumBuffLevel
{
	None,
	duration,
	ability_probability,
	ability_cooldown,
	ability_arg_01,
	ability_arg_02,
	ability_arg_03,
	ability_arg_04,
	trigger_cooldown,
	trigger_arg_01,
	trigger_arg_02,
	trigger_arg_03,
	trigger_arg_04,
	order_ref_rate,
	order_ref_const,
	order_arg_01,
	order_arg_02
}
