/// <summary>
/// What happens when a buff is added to a keeper that already holds the same key.
/// </summary>
public enum enumDuplicate
{
	Replace,
	Reset,
	NotReplace,
	Coexist
}
