/*
 * Stops the villager, clears its bubble and fades it out over fadeTime seconds, then drops it from
 * the tribe list and destroys it.
 */
using UnityEngine;

/// <summary>A villager fades out and is removed from the scene.</summary>
public class AIfadeout : AIcontroller.AI
{
	public float fadeTime = 0.6f;
	float timer;

	public override void begin()
	{
		people.slgWalker.stop();
		people.slgTalker.clear();
	}

	public override void proceedAI()
	{
		timer += Time.deltaTime;
		// Alpha falls linearly, e.g. 0.3 s into 0.6 s gives 0.5.
		people.villager.setAlpha(Mathf.Clamp01(1f - timer / fadeTime));
		if (timer >= fadeTime)
		{
			finish();
			SLGpeopleManager manager = people.tribalManager != null ? people.tribalManager.GetComponent<SLGpeopleManager>() : null;
			if (manager != null)
				manager.peopleInTribe.Remove(people.villager);
			Destroy(people.villager.gameObject);
		}
	}
}
