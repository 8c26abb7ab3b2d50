using UnityEngine;

/// <summary>A guide of the tutorial: stands idle facing the player until the tutorial removes it (argument: the TutorialTutor).</summary>
public class AItutorialNPC : AIcontroller.AI
{
	public override void begin()
	{
		people.slgWalker.stop();
		if (people.villager.sAnim != null && people.villager.sAnim.state != null)
			people.villager.sAnim.state.SetAnimation(0, "idle_village", true);
	}
}
