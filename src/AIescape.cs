/*
 * Sends the villager running from a danger at runSpeed until escapeTime passes or it arrives, then
 * restores its old speed.
 */
using UnityEngine;

/// <summary>A villager runs away from a danger (argument: its Transform) for a few seconds, then wanders again.</summary>
public class AIescape : AIcontroller.AI
{
	public float escapeTime = 3f;
	public float runSpeed = 3f;
	float timer;
	float oldSpeed;

	public override void begin()
	{
		Transform danger = arg<Transform>(0, null);
		oldSpeed = people.slgWalker.speed;
		people.slgWalker.setMoveSpeed(runSpeed);
		float x = people.villager.transform.position.x;
		// A danger to its right sends it left; no danger, or one not to its right, sends it right.
		float away = danger != null && danger.position.x > x ? -1f : 1f;
		// Defaults put the target 3 × 3 = 9 units away.
		people.slgWalker.setTarget(x + away * runSpeed * escapeTime);
		people.slgTalker.say("say:!", escapeTime);
	}

	public override void proceedAI()
	{
		timer += Time.deltaTime;
		if (timer >= escapeTime || people.slgWalker.isReachTarget)
			finish();
	}

	public override void end()
	{
		people.slgWalker.setMoveSpeed(oldSpeed);
		people.slgWalker.stop();
		if (people.aiCtrl.queuedCount == 0)
			people.aiCtrl.addAI("AIwander");
	}
}
