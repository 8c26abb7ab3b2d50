/// <summary>
/// A buff instance as attack controllers and buff keepers pass it around; BtBuff (PvP) and
/// DvdBuff (arena) are the two kinds.
/// </summary>
public interface IBattleBuff
{
	string key { get; }
	int level { get; }
	bool hasAdaptCategory(string category);
}
