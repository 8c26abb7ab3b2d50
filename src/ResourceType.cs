/// <summary>
/// What a spend is paid with; sent to the server as its int value ("resourceType").
/// None means nothing was paid yet.
/// </summary>
public enum ResourceType
{
	None = 0,
	Coin = 1,
	SoulGem = 2
}
