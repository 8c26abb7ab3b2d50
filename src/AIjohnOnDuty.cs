using UnityEngine;

/// <summary>The courier is called: he hurries to the post office door, reports for duty and goes in (argument: the PostOffice).</summary>
public class AIjohnOnDuty : AIcontroller.AI
{
	PostOffice postOffice;

	public override void begin()
	{
		postOffice = arg<PostOffice>(0, null);
		people.slgWalker.setMoveSpeed(2f);
		if (postOffice != null)
			people.slgWalker.setTarget(postOffice.door.position.x);
	}

	public override void proceedAI()
	{
		if (postOffice == null || !people.slgWalker.isReachTarget)
			return;
		postOffice.reportOnDuty();
		finish();
		Destroy(people.villager.gameObject);
	}
}
