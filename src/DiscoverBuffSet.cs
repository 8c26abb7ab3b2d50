/// <summary>The buffs a discovery level gives to what exploring finds; their names key the buffed chances.</summary>
public enum DiscoverBuffSet
{
	SoulgemUp,
	RuneOfClawUp,
	RuneOfScaleUp,
	RuneOfAttackUp,
	RuneOfShieldUp,
	SoulDinoDouble
}
