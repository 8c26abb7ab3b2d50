using UnityEngine;

/// <summary>
/// The big dino that brings a newcomer to the village: it walks in from off screen with the
/// newcomer on its back, sets it down at the stop sign and walks back out.
/// </summary>
public class Maiasaura : MonoBehaviour
{
	public float speed = 2.5f;
	public Vector3 rideOffset = new Vector3(0f, 1.6f, -0.1f);
	TribalManager tribalManager;
	SkeletonAnimation sAnim;
	Villager rider;
	/// <summary>The newcomer's own depth among the villagers, given back when it is set down.</summary>
	float riderZ;
	float targetX;
	bool moving;
	bool leaving;

	public void initialize(TribalManager tribalManager)
	{
		this.tribalManager = tribalManager;
		sAnim = GetComponentInChildren<SkeletonAnimation>();
	}

	float stopX
	{
		get { return tribalManager.houseManager.stopSign.transform.position.x - 0.76f; }
	}

	/// <summary>Starts (or resumes) carrying the newcomer to the stop sign.</summary>
	public void startMoveInPeopleAnim(Villager newcomer)
	{
		if (rider != newcomer)
			riderZ = newcomer.transform.position.z;
		rider = newcomer;
		Vector3 pos = transform.position;
		if (!moving && !leaving)
		{
			Vector3 start = CameraControl.nearestOffscreenPosition(new Vector3(stopX - HouseManager.landWidth * 3f, tribalManager.ground, tribalManager.houseManager.houseLayer.position.z + 0.5f), 3f);
			pos = start;
		}
		pos.y = tribalManager.ground;
		pos.z = tribalManager.houseManager.houseLayer.position.z + 0.5f;
		transform.position = pos;
		targetX = stopX;
		moving = true;
		leaving = false;
		play("walk");
	}

	public void stopMoveInPeopleAnim()
	{
		moving = false;
		play("idle");
	}

	void play(string animation)
	{
		if (sAnim != null && sAnim.state != null)
			sAnim.state.SetAnimation(0, animation, true);
	}

	void Update()
	{
		if (!moving)
			return;
		float dx = targetX - transform.position.x;
		float step = speed * Time.deltaTime;
		if (Mathf.Abs(dx) <= step)
		{
			transform.position = new Vector3(targetX, transform.position.y, transform.position.z);
			if (!leaving)
			{
				// Sets the newcomer down and turns back.
				if (rider != null)
					rider.transform.position = new Vector3(targetX, tribalManager.ground, riderZ);
				rider = null;
				leaving = true;
				targetX = CameraControl.nearestOffscreenPosition(transform.position + Vector3.left * HouseManager.landWidth * 3f, 3f).x;
			}
			else
			{
				moving = false;
				leaving = false;
				transform.position += Vector3.forward * 25f;
				play("idle");
			}
			return;
		}
		transform.position += Vector3.right * Mathf.Sign(dx) * step;
		Vector3 scale = transform.localScale;
		scale.x = dx < 0 ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		transform.localScale = scale;
		if (rider != null)
			rider.transform.position = new Vector3(transform.position.x + rideOffset.x, transform.position.y + rideOffset.y, transform.position.z + rideOffset.z);
	}
}
