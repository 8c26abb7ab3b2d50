/// <summary>
/// Tribal event "lostDog": A villager has lost the dog. See AItribalEvent.
/// </summary>
public class AIlostDog : AItribalEvent
{
	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AIlostDog>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.lostDog; }
	}
}
