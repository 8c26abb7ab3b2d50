using UnityEngine;

/// <summary>
/// A villager strolls around near its house: it walks to a spot within range, stays a few
/// seconds, and walks again. One who has left the tribe fades out.
/// </summary>
public class AIwander : AIcontroller.AI
{
	public float range = 4f;
	float homeX;
	float waitTimer;

	public override void begin()
	{
		homeX = people.villager.transform.position.x;
		waitTimer = Random.Range(1f, 3f);
	}

	public override void proceedAI()
	{
		if (hasLeftTheTribe())
		{
			people.aiCtrl.setAI("AIfadeout");
			return;
		}
		if (!people.slgWalker.isReachTarget)
			return;
		waitTimer -= Time.deltaTime;
		if (waitTimer > 0f)
			return;
		float x = homeX + Random.Range(-range, range);
		SLGpeopleManager manager = people.tribalManager != null ? people.tribalManager.GetComponent<SLGpeopleManager>() : null;
		if (manager != null)
			x = manager.getNearestAvailablePosition(x, people.villager.transform.position.x);
		people.slgWalker.setTarget(x);
		waitTimer = Random.Range(2f, 5f);
	}

	/// <summary>A villager of the tribe who was sent away or left exhausted no longer walks the village.</summary>
	bool hasLeftTheTribe()
	{
		SLGpeopleManager manager = people.tribalManager != null ? people.tribalManager.GetComponent<SLGpeopleManager>() : null;
		if (manager == null || !manager.peopleInTribe.Contains(people.villager) || people.villager.data == null)
			return false;
		int id = people.villager.data.id;
		return !DatabaseManager.getRuntime().tribeInfo.people.Exists(x => x.id == id);
	}
}
