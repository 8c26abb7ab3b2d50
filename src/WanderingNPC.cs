using UnityEngine;

/// <summary>
/// An animal or figure that strolls around the village on its own: it walks to a random spot near
/// where it is, waits a while, and walks again. Tapping it plays its sound and animation.
/// </summary>
public abstract class WanderingNPC : MonoBehaviour
{
	public float speed = 1f;
	public float range = 6f;
	protected SkeletonAnimation sAnim;
	float targetX;
	float waitTimer;
	bool walking;

	protected abstract string tapSound { get; }

	public virtual void initialize()
	{
		sAnim = GetComponentInChildren<SkeletonAnimation>();
		waitTimer = Random.Range(1f, 3f);
		UIEventListener listener = GetComponent<UIEventListener>();
		if (listener != null)
			listener.OnTapDelegateList += onTap;
		play("idle", true);
	}

	protected void play(string animation, bool loop)
	{
		if (sAnim != null && sAnim.state != null)
			sAnim.state.SetAnimation(0, animation, loop);
	}

	protected virtual void onTap(GameObject go)
	{
		SFXspeaker.play(gameObject, tapSound, 0.6f);
		play("touch", false);
		if (sAnim != null && sAnim.state != null)
			sAnim.state.AddAnimation(0, walking ? "walk" : "idle", true, 0);
	}

	protected virtual void Update()
	{
		if (sAnim == null)
			return;
		if (!walking)
		{
			waitTimer -= Time.deltaTime;
			if (waitTimer > 0f)
				return;
			targetX = transform.position.x + Random.Range(-range, range);
			walking = true;
			play("walk", true);
			return;
		}
		float dx = targetX - transform.position.x;
		float step = speed * Time.deltaTime;
		Vector3 scale = transform.localScale;
		scale.x = dx < 0 ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x);
		transform.localScale = scale;
		if (Mathf.Abs(dx) <= step)
		{
			transform.position = new Vector3(targetX, transform.position.y, transform.position.z);
			walking = false;
			waitTimer = Random.Range(2f, 6f);
			play("idle", true);
		}
		else
		{
			transform.position += Vector3.right * Mathf.Sign(dx) * step;
		}
	}
}
