using UnityEngine;

/// <summary>The post office's courier strolls near the post office for a while (argument: the PostOffice).</summary>
public class AInpcJohn : AIcontroller.AI
{
	public float stayTime = 30f;
	public float range = 3f;
	PostOffice postOffice;
	float timer;
	float waitTimer;

	public override void begin()
	{
		postOffice = arg<PostOffice>(0, null);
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
		float centerX = postOffice != null ? postOffice.transform.position.x : people.villager.transform.position.x;
		people.slgWalker.setTarget(centerX + Random.Range(-range, range));
		waitTimer = Random.Range(2f, 5f);
	}
}
