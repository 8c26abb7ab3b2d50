/// <summary>
/// Relation of an attacking element to a defending one (see DvdConst.CheckElementRelation).
/// </summary>
public enum DvdElementRelation
{
	None,
	Strong,
	StrongNone,
	Weak,
	WeakNone
}
