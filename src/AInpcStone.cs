using UnityEngine;

/// <summary>The stone man by the totem: he strolls near it for a while, then leaves (the next queued behaviour).</summary>
public class AInpcStone : AIcontroller.AI
{
	public float stayTime = 40f;
	public float range = 3.5f;
	float timer;
	float waitTimer;
	float centerX;

	public override void begin()
	{
		centerX = people.villager.transform.position.x;
	}

	public override void proceedAI()
	{
		timer += Time.deltaTime;
		if (timer >= stayTime)
		{
			finish();
			return;
		}
		if (!people.slgWalker.isReachTarget)
			return;
		waitTimer -= Time.deltaTime;
		if (waitTimer > 0f)
			return;
		people.slgWalker.setTarget(centerX + Random.Range(-range, range));
		waitTimer = Random.Range(3f, 6f);
	}
}
