using UnityEngine;

/// <summary>
/// Measures how fast its object moves: dx and dy are the world units per second along x and y
/// over the last frame, 0 while it stands still.
/// </summary>
public class SpeedMonitor : MonoBehaviour
{
	public float dx { get; private set; }
	public float dy { get; private set; }

	private Vector3 lastPosition;

	void Start()
	{
		lastPosition = transform.position;
	}

	void LateUpdate()
	{
		Vector3 p = transform.position;
		if (Time.deltaTime > 0f)
		{
			dx = (p.x - lastPosition.x) / Time.deltaTime;
			dy = (p.y - lastPosition.y) / Time.deltaTime;
		}
		lastPosition = p;
	}
}
