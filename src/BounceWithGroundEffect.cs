using UnityEngine;

/// <summary>
/// Lets a dropped object bounce on the ground line it was dropped at: on each landing the
/// vertical speed turns around and shrinks by decayVelocity, and the object stops once the bounce
/// is too small.
/// </summary>
public class BounceWithGroundEffect : MonoBehaviour
{
	public float decayVelocity = 0.4f;
	public float gravity = 9.8f;
	public float stopVelocity = 0.2f;

	private Rigidbody2D body;
	private float groundY;
	private bool resting;

	void Start()
	{
		body = GetComponent<Rigidbody2D>();
		groundY = transform.position.y;
	}

	void Update()
	{
		if (body == null || resting) {
			return;
		}
		body.velocity += new Vector2(0, -gravity * Time.deltaTime);
		transform.position += new Vector3(body.velocity.x, body.velocity.y, 0) * Time.deltaTime;
		if (transform.position.y <= groundY && body.velocity.y < 0) {
			transform.position = new Vector3(transform.position.x, groundY, transform.position.z);
			Vector2 bounced = new Vector2(body.velocity.x * decayVelocity, -body.velocity.y * decayVelocity);
			if (bounced.y < stopVelocity) {
				body.velocity = Vector2.zero;
				resting = true;
			} else {
				body.velocity = bounced;
			}
		}
	}
}
