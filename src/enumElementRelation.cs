/// <summary>
/// Relation of an attacking element to a defending one (see BtConst.CheckElementRelation).
/// </summary>
public enum enumElementRelation
{
	None,
	Strong,
	StrongNone,
	Weak,
	WeakNone
}
