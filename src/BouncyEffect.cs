using UnityEngine;

/// <summary>
/// Makes an opening dialog pop: its scale swings around full size and settles within the
/// duration, while it is drawn a little nearer the camera. The component removes itself when done.
/// </summary>
public class BouncyEffect : MonoBehaviour
{
	float duration;
	float frequency;
	float damping;
	float amplitude;
	float zOffset;
	float elapsed;
	Vector3 originalScale;
	Vector3 originalPosition;
	bool running;

	/// <summary>The dialogs' usual pop-in.</summary>
	public void begin()
	{
		begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
	}

	/// <summary>
	/// duration in seconds; frequency is the swings over the duration; damping how quickly they
	/// fade; amplitude the first swing as a share of the size; zOffset the depth shift meanwhile.
	/// </summary>
	public void begin(float duration, float frequency, float damping, float amplitude, float zOffset)
	{
		if (running)
			finish();
		this.duration = Mathf.Max(0.0001f, duration);
		this.frequency = frequency;
		this.damping = damping;
		this.amplitude = amplitude;
		this.zOffset = zOffset;
		elapsed = 0f;
		originalScale = transform.localScale;
		originalPosition = transform.localPosition;
		transform.localPosition = originalPosition + new Vector3(0f, 0f, zOffset);
		running = true;
		apply(0f);
	}

	void apply(float t)
	{
		float wave = Mathf.Cos(2f * Mathf.PI * frequency * t) * Mathf.Exp(-damping * t * 3f);
		transform.localScale = originalScale * (1f + amplitude * wave);
	}

	void Update()
	{
		if (!running)
			return;
		elapsed += Time.deltaTime;
		if (elapsed >= duration)
		{
			finish();
			Destroy(this);
			return;
		}
		apply(elapsed / duration);
	}

	void finish()
	{
		transform.localScale = originalScale;
		transform.localPosition = originalPosition;
		running = false;
	}
}
