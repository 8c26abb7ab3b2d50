/// <summary>
/// Battle kinds as the test and replay tools pass them to PvPSetInfoObject (its pvpMode
/// argument): a PvE stage fought as PvP, or a PvP battle played back from its replay.
/// </summary>
public static class OrderType
{
	public const int pve_pvp = (int)PvpModeSet.PvE;
	public const int pvp = (int)PvpModeSet.replay;
}
