using UnityEngine;

/// <summary>Turns its object around z: begin(seconds, degrees per second); negative seconds spin until removed.</summary>
public class SpinEffect : MonoBehaviour
{
	float remaining = -1f;
	float angularSpeed;
	bool spinning;

	public SpinEffect begin(float duration, float angularSpeed)
	{
		remaining = duration;
		this.angularSpeed = angularSpeed;
		spinning = true;
		return this;
	}

	public void stop()
	{
		spinning = false;
	}

	void Update()
	{
		if (!spinning)
			return;
		transform.Rotate(0f, 0f, angularSpeed * Time.deltaTime);
		if (remaining >= 0f)
		{
			remaining -= Time.deltaTime;
			if (remaining <= 0f)
				spinning = false;
		}
	}
}
