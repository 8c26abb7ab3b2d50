/// <summary>
/// Tribal event "cleanUp": A villager asks for help cleaning up. See AItribalEvent.
/// </summary>
public class AIcleanUpA : AItribalEvent
{
	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AIcleanUpA>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.cleanUp; }
	}
}
