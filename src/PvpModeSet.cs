/// <summary>
/// Kind of a PvP battle, as the server numbers it (pvpSet "isPvP"; 9 is a replay).
/// </summary>
public enum PvpModeSet
{
	PvE = 0,
	raid = 1,
	rank = 2,
	raidRevenge = 3,
	rankRevenge = 4,
	raidTryAgain = 5,
	rankTryAgain = 6,
	practice = 7,
	vsfriend = 8,
	replay = 9,
	nationWar = 10
}
