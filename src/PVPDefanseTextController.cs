using UnityEngine;

/// <summary>
/// A floating defence text (dodge, resist, reduce with an optional percent) or dino soul cast
/// text, built from image text sprites; it rises and fades over lifeTime seconds, then removes
/// itself.
/// </summary>
public class PVPDefanseTextController : MonoBehaviour
{
	public float lifeTime = 1.2f;
	public float riseDistance = 0.6f;
	public ImageText titleText;
	public ImageFloatText percentText;

	private float timer;
	private Vector3 startPosition;
	private bool started;

	private void begin()
	{
		if (titleText == null) {
			titleText = GetComponentInChildren<ImageText>();
		}
		startPosition = transform.position;
		timer = 0;
		started = true;
	}

	/// <summary>
	/// A defence text without a number.
	/// </summary>
	public void init(int defenseType)
	{
		begin();
		if (titleText != null) {
			titleText.init(defenseType, "DefenseText");
		}
		if (percentText != null) {
			percentText.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A defence text with the share of the hit it stopped, in percent.
	/// </summary>
	public void init(int defenseType, int percent)
	{
		init(defenseType);
		if (percentText != null && percent != 0) {
			percentText.gameObject.SetActive(true);
			percentText.setTextInt(percent, false, true);
		}
	}

	public void init(enumCastEffect castEffect)
	{
		begin();
		if (titleText != null) {
			titleText.init(castEffect, "CastEffectText");
		}
		if (percentText != null) {
			percentText.gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if (!started) {
			return;
		}
		timer += Time.deltaTime;
		float progress = Mathf.Clamp01(timer / lifeTime);
		transform.position = startPosition + new Vector3(0, riseDistance * progress, 0);
		if (progress >= 1f) {
			Destroy(gameObject);
		}
	}
}
