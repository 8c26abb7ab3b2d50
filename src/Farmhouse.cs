/// <summary>
/// The farmhouse: hunters, farmers, fishermen and clam farmers live and produce here.
/// </summary>
public class Farmhouse : House
{
	protected override int fixedPositionID
	{
		get { return -2; }
	}
}
