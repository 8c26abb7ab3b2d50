using UnityEngine;

/// <summary>
/// Shakes the object it is added to for a while around its position, then puts it back, calls
/// back and removes itself. The shake fades out by damping, and frequency scales how often it
/// changes direction (1 = every frame).
/// </summary>
public class ShakeEffect : MonoBehaviour
{
	private float duration;
	private System.Action callBack;
	private float amplitudeX;
	private float amplitudeY;
	private float damping;
	private float frequency;
	private float timer;
	private float stepTimer;
	private Vector3 originPosition;
	private bool shaking;

	public void begin(float duration, System.Action callBack, float amplitudeX, float amplitudeY, float damping, float frequency)
	{
		this.duration = duration;
		this.callBack = callBack;
		this.amplitudeX = amplitudeX;
		this.amplitudeY = amplitudeY;
		this.damping = Mathf.Clamp01(damping);
		this.frequency = Mathf.Max(frequency, 0.01f);
		originPosition = transform.localPosition;
		timer = 0;
		stepTimer = 0;
		shaking = true;
	}

	void Update()
	{
		if (!shaking) {
			return;
		}
		timer += Time.deltaTime;
		if (timer >= duration) {
			shaking = false;
			transform.localPosition = originPosition;
			if (callBack != null) {
				callBack();
			}
			Destroy(this);
			return;
		}
		stepTimer += Time.deltaTime * frequency;
		if (stepTimer >= Time.deltaTime) {
			stepTimer = 0;
			float fade = 1f - damping * (timer / duration);
			transform.localPosition = originPosition + new Vector3(
				Random.Range(-amplitudeX, amplitudeX) * fade,
				Random.Range(-amplitudeY, amplitudeY) * fade, 0);
		}
	}
}
