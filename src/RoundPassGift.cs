/// <summary>
/// Gifts for passing a round that are not items: an encounter and a summon, which the battle's own
/// flow hands out. Their codes lie in the gap of item codes that getMajorType maps to none.
/// </summary>
public static class RoundPassGift
{
	public enum Type
	{
		ENCOUNT = 16,
		GACHA = 17
	}
}
