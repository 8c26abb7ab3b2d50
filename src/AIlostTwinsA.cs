/// <summary>
/// Tribal event "lostTwins": A villager has lost the twins. See AItribalEvent.
/// </summary>
public class AIlostTwinsA : AItribalEvent
{
	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AIlostTwinsA>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.lostTwins; }
	}
}
