/// <summary>
/// Names one of two directions, Increase or Decrease, for an element advantage.
/// </summary>
public enum enumElementAdvantage
{
	Increase,
	Decrease
}
