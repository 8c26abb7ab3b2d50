/// <summary>
/// What happens when an arena buff is added to a keeper that already holds the same key.
/// </summary>
public enum DvdDuplicate
{
	Replace,
	Reset,
	NotReplace,
	Coexist
}
