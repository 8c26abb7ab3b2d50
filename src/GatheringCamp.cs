/// <summary>
/// The gathering camp: lumberjacks and miners live and produce here.
/// </summary>
public class GatheringCamp : House
{
	protected override int fixedPositionID
	{
		get { return -3; }
	}
}
