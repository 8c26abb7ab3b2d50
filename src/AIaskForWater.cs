/// <summary>
/// Tribal event "askForWater": A thirsty villager asks for water. See AItribalEvent.
/// </summary>
public class AIaskForWater : AItribalEvent
{
	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AIaskForWater>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.askForWater; }
	}
}
