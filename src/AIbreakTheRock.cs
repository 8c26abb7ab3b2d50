/// <summary>
/// Tribal event "breakTheRock": A rock blocks the way. See AItribalEvent.
/// </summary>
public class AIbreakTheRock : AItribalEvent
{
	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AIbreakTheRock>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.breakTheRock; }
	}
}
