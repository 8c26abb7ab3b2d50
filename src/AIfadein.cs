using UnityEngine;

/// <summary>A villager fades in where it stands; a tribe villager with nothing queued then wanders.</summary>
public class AIfadein : AIcontroller.AI
{
	public float fadeTime = 0.6f;
	float timer;

	public override void begin()
	{
		people.villager.setAlpha(0f);
	}

	public override void proceedAI()
	{
		timer += Time.deltaTime;
		people.villager.setAlpha(Mathf.Clamp01(timer / fadeTime));
		if (timer >= fadeTime)
			finish();
	}

	public override void end()
	{
		people.villager.setAlpha(1f);
		if (people.aiCtrl.queuedCount == 0 && people.villager.data != null && people.villager.data.id > 0)
			people.aiCtrl.addAI("AIwander");
	}
}
