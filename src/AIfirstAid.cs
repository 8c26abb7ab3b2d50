/// <summary>
/// Tribal event "firstAid": A hurt villager asks for first aid. See AItribalEvent.
/// </summary>
public class AIfirstAid : AItribalEvent
{
	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AIfirstAid>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.firstAid; }
	}
}
