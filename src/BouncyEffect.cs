using UnityEngine;

/// <summary>
/// Makes an opening dialog pop: its scale swings around full size and settles within the
/// duration, at its own depth. The component removes itself when done.
/// </summary>
public class BouncyEffect : MonoBehaviour
{
	float duration;
	float frequency;
	float damping;
	float amplitude;
	float elapsed;
	Vector3 originalScale;
	bool running;

	/// <summary>The dialogs' usual pop-in.</summary>
	public void begin()
	{
		begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
	}

	/// <summary>
	/// duration in seconds; frequency is the swings over the duration; damping how quickly they
	/// fade; amplitude the first swing as a share of the size. The dialog keeps its depth (zOffset is
	/// not applied): a flow may place a part of it in depth while it pops, as the tutorial raises a
	/// list item 0.05 in front of its blocker, and that place must hold once the pop is over.
	/// </summary>
	public void begin(float duration, float frequency, float damping, float amplitude, float zOffset)
	{
		if (running)
			finish();
		this.duration = Mathf.Max(0.0001f, duration);
		this.frequency = frequency;
		this.damping = damping;
		this.amplitude = amplitude;
		elapsed = 0f;
		originalScale = transform.localScale;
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
		running = false;
	}
}
