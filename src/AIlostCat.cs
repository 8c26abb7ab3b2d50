/// <summary>
/// Tribal event "lostCat": A villager has lost the cat. See AItribalEvent.
/// </summary>
public class AIlostCat : AItribalEvent
{
	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AIlostCat>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.lostCat; }
	}
}
