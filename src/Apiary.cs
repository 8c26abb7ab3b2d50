/// <summary>
/// The apiary: beekeepers live and produce honey here.
/// </summary>
public class Apiary : House
{
	protected override int fixedPositionID
	{
		get { return -4; }
	}
}
