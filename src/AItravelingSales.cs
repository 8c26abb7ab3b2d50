/// <summary>
/// Tribal event "travelingSales": A traveling merchant offers goods. See AItribalEvent.
/// </summary>
public class AItravelingSales : AItribalEvent
{
	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AItravelingSales>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.travelingSales; }
	}
}
