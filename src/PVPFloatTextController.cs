using UnityEngine;

/// <summary>
/// A floating HP number: shows the hit's amount with its element and critical badges (as digit
/// images, or as plain text on a text mesh), rises and fades over lifeTime seconds, then removes
/// itself.
/// </summary>
public class PVPFloatTextController : MonoBehaviour
{
	public float lifeTime = 1f;
	public float riseDistance = 0.8f;

	private ImageFloatText floatText;
	private float timer;
	private Vector3 startPosition;
	private bool started;

	public void init(FloatTextInfo info, Element element, enumElementRelation elementRelation, bool isCriticalHit)
	{
		floatText = GetComponentInChildren<ImageFloatText>();
		if (floatText != null) {
			floatText.setTextInt(info.hitHP, element, elementRelation, isCriticalHit);
		}
		TextMesh text = GetComponentInChildren<TextMesh>();
		if (text != null) {
			text.text = Mathf.Abs(info.hitHP).ToString();
		}
		startPosition = transform.position;
		timer = 0;
		started = true;
	}

	void Update()
	{
		if (!started) {
			return;
		}
		timer += Time.deltaTime;
		float progress = Mathf.Clamp01(timer / lifeTime);
		transform.position = startPosition + new Vector3(0, riseDistance * progress, 0);
		if (floatText != null) {
			Color color = floatText.color;
			floatText.setTextColor(new Color(color.r, color.g, color.b, 1f - progress * progress));
		}
		if (progress >= 1f) {
			Destroy(gameObject);
		}
	}
}
