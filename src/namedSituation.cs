/// <summary>The steps of naming a soul-bone set: not named, typing, checking, accepted or refused.</summary>
public enum namedSituation
{
	unname,
	naming,
	check,
	permit,
	unpermitted
}
