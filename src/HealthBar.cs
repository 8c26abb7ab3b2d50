using UnityEngine;

/// <summary>
/// A horizontal bar: its "Health" child is scaled along x to the value (0 to 1). setHP moves the
/// shown value toward the new one over time, setHPimmed sets it at once. With thresholds set, the
/// bar turns yellow at or below threshold2 and red at or below threshold1. With autoHide on, a bar
/// brought to full by setHP hides itself.
/// </summary>
public class HealthBar : UIIcon
{
	public float threshold1 = 0f;
	public float threshold2 = 0f;
	public bool autoHide = true;
	/// <summary>Share of the whole bar the shown value moves per second under setHP.</summary>
	public float speed = 1.5f;

	public Color normalColor = new Color(0.3f, 0.9f, 0.3f);
	public Color warningColor = new Color(1f, 0.85f, 0.2f);
	public Color dangerColor = new Color(0.95f, 0.2f, 0.2f);

	private Transform health;
	private SpriteRenderer healthRenderer;
	private float target = 1f;
	private float current = 1f;
	private bool animating;

	public float hp {
		get { return target; }
	}

	public void initialize(float initialHP = 1f)
	{
		health = transform.Find("Health");
		if (health != null) {
			healthRenderer = health.GetComponent<SpriteRenderer>();
		}
		animating = false;
		setHPimmed(initialHP);
	}

	public void setHP(float value)
	{
		target = Mathf.Clamp01(value);
		animating = true;
		if (autoHide && target < 1f) {
			show();
		}
	}

	public void setHPimmed(float value)
	{
		target = Mathf.Clamp01(value);
		current = target;
		animating = false;
		apply();
	}

	void Update()
	{
		if (!animating) {
			return;
		}
		current = Mathf.MoveTowards(current, target, speed * Time.deltaTime);
		apply();
		if (Mathf.Approximately(current, target)) {
			animating = false;
			if (autoHide && target >= 1f) {
				hide();
			}
		}
	}

	private void apply()
	{
		if (health == null) {
			health = transform.Find("Health");
			if (health == null) {
				return;
			}
			healthRenderer = health.GetComponent<SpriteRenderer>();
		}
		Vector3 scale = health.localScale;
		scale.x = current;
		health.localScale = scale;
		if (healthRenderer != null) {
			if (threshold1 > 0f && current <= threshold1) {
				healthRenderer.color = dangerColor;
			} else if (threshold2 > 0f && current <= threshold2) {
				healthRenderer.color = warningColor;
			} else if (threshold1 > 0f || threshold2 > 0f) {
				healthRenderer.color = normalColor;
			}
		}
	}
}
