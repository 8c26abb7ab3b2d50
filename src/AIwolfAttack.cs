/// <summary>
/// Tribal event "wolfAttack": A wolf attacks a villager. See AItribalEvent.
/// </summary>
public class AIwolfAttack : AItribalEvent
{
	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AIwolfAttack>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.wolfAttack; }
	}
}
