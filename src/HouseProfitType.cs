/// <summary>
/// What a house slot yields, as the server numbers it. NONE slots are not built; Upgrading (6) is a
/// house under construction or upgrade; Rock is a slot still covered by rock.
/// </summary>
public enum HouseProfitType
{
	NONE = 0,
	Coin = 1,
	SoulGem = 2,
	Wood = 3,
	Stone = 4,
	Defense = 5,
	Upgrading = 6,
	Space = 7,
	Rock = 8
}
