/// <summary>
/// How an arena match was started: from the ranking, as revenge from the log, or as a retry.
/// </summary>
public enum ArenaModeSet
{
	Rank,
	Revenge,
	TryAgain
}
