/// <summary>
/// Tribal event "hogAttack": A hog attacks a villager. See AItribalEvent.
/// </summary>
public class AIhogAttack : AItribalEvent
{
	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AIhogAttack>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.hogAttack; }
	}
}
