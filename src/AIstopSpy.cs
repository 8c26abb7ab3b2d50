/// <summary>
/// Tribal event "stopSpy": A spy is in the village. See AItribalEvent.
/// </summary>
public class AIstopSpy : AItribalEvent
{
	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AIstopSpy>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.stopSpy; }
	}
}
