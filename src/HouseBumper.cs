using System.Collections;
using UnityEngine;

/// <summary>
/// Makes a building give way under the finger: the target shrinks a little on touch and springs
/// back through a small overshoot when released.
/// </summary>
[RequireComponent (typeof (UIEventListener))]
public class HouseBumper : MonoBehaviour
{
	private const float pressedScale = 0.95f;
	private const float overshootScale = 1.05f;
	private const float bounceTime = 0.15f;

	private Transform target;
	private Vector3 originalScale;
	private bool pressed;

	public void initialize (Transform target)
	{
		this.target = target;
		originalScale = target.localScale;
		UIEventListener listener = GetComponent<UIEventListener> ();
		listener.OnTouchStartDelegateList += press;
		listener.OnTapDelegateList += release;
		listener.OnPressEndDelegateList += release;
	}

	void press (GameObject go)
	{
		StopAllCoroutines ();
		pressed = true;
		target.localScale = originalScale * pressedScale;
	}

	void release (GameObject go)
	{
		if (!pressed) {
			return;
		}
		pressed = false;
		StartCoroutine (bounce ());
	}

	IEnumerator bounce ()
	{
		float t = 0f;
		while (t < bounceTime) {
			t += Time.deltaTime;
			float k = Mathf.Clamp01 (t / bounceTime);
			// Up to the overshoot in the first half, then back to the original size.
			float s = k < 0.5f
				? Mathf.Lerp (pressedScale, overshootScale, k * 2f)
				: Mathf.Lerp (overshootScale, 1f, (k - 0.5f) * 2f);
			target.localScale = originalScale * s;
			yield return null;
		}
		target.localScale = originalScale;
	}
}
