/// <summary>
/// Tribal event "stopFighting": Two villagers fight and ask the player to stop it. See AItribalEvent.
/// </summary>
public class AIstopFightA : AItribalEvent
{
	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AIstopFightA>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.stopFighting; }
	}
}
