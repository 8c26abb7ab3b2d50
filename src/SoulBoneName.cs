/// <summary>
/// The kind of a soul bone. 0 is random (an item that gives any kind) and 1 to 8 are the kinds;
/// All is the "no filter" choice of the lists and None an unset value.
/// </summary>
public enum SoulBoneName
{
	None = -1,
	random = 0,
	kind1 = 1,
	kind2 = 2,
	kind3 = 3,
	kind4 = 4,
	kind5 = 5,
	kind6 = 6,
	kind7 = 7,
	kind8 = 8,
	All = 99
}
