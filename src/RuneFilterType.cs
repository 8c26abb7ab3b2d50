/// <summary>The rune filters of RuneFilter: every rune, or the arena runes only.</summary>
public enum RuneFilterType
{
	all,
	arenaRune
}
