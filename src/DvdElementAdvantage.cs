/// <summary>
/// Selects a direction, Increase or Decrease, for an element advantage.
/// </summary>
public enum DvdElementAdvantage
{
	Increase,
	Decrease
}
