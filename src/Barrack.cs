/// <summary>
/// The barrack: the attackers live here.
/// </summary>
public class Barrack : House
{
	protected override int fixedPositionID
	{
		get { return -5; }
	}
}
