using UnityEngine;

/// <summary>
/// Walks a villager figure along the ground to a target x, facing the way it goes, playing the
/// walk animation while moving and the idle one when it arrives or stops.
/// </summary>
public class SLGwalker : MonoBehaviour
{
	public float speed = 1.2f;
	Villager villager;
	float targetX;
	bool walking;

	public bool isReachTarget { get; private set; }

	public void initialize(Villager villager)
	{
		this.villager = villager;
		isReachTarget = true;
	}

	public void setMoveSpeed(float speed)
	{
		this.speed = speed;
	}

	public void setTarget(float x)
	{
		targetX = x;
		isReachTarget = false;
		if (!walking)
		{
			walking = true;
			playAnimation("walk");
		}
	}

	public void stop()
	{
		isReachTarget = true;
		if (walking)
		{
			walking = false;
			playAnimation("idle_village");
		}
	}

	void playAnimation(string name)
	{
		if (villager != null && villager.sAnim != null && villager.sAnim.state != null)
			villager.sAnim.state.SetAnimation(0, name, true);
	}

	void Update()
	{
		if (isReachTarget || villager == null)
			return;
		Transform body = villager.transform;
		float dx = targetX - body.position.x;
		float step = speed * Time.deltaTime;
		Vector3 scale = body.localScale;
		scale.x = dx < 0 ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		body.localScale = scale;
		if (Mathf.Abs(dx) <= step)
		{
			body.position = new Vector3(targetX, body.position.y, body.position.z);
			stop();
		}
		else
		{
			body.position += Vector3.right * Mathf.Sign(dx) * step;
		}
	}
}
