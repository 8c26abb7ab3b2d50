/// <summary>
/// How a trigger combines with the next trigger of its group.
/// </summary>
public enum enumLogic
{
	And,
	Or
}
