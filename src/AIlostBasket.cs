/// <summary>
/// Tribal event "lostBasket": A villager has lost a basket. See AItribalEvent.
/// </summary>
public class AIlostBasket : AItribalEvent
{
	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AIlostBasket>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.lostBasket; }
	}
}
