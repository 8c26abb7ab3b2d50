using UnityEngine;

/// <summary>
/// A number label that counts toward a new value instead of jumping: changeTargetNumber sets the
/// value to reach and the time to take, and each frame the shown number moves toward it.
/// </summary>
public class NumberAddAnimation : MonoBehaviour
{
	public UILabel label;

	private float currentNumber;
	private long startNumber;
	private long targetNumber;
	private float duration;
	private float timer;

	public void init(long number)
	{
		if (label == null) {
			label = GetComponent<UILabel>();
		}
		startNumber = number;
		targetNumber = number;
		currentNumber = number;
		duration = 0;
		timer = 0;
		showNumber();
	}

	/// <summary>
	/// Counts from the number shown now to target over time seconds; the same target again does
	/// not restart the count.
	/// </summary>
	public void changeTargetNumber(long target, float time)
	{
		if (target == targetNumber) {
			return;
		}
		startNumber = (long)currentNumber;
		targetNumber = target;
		duration = Mathf.Max(time, 0f);
		timer = 0;
		if (duration == 0) {
			currentNumber = target;
			showNumber();
		}
	}

	void Update()
	{
		if ((long)currentNumber == targetNumber || duration <= 0) {
			return;
		}
		timer += Time.deltaTime;
		float progress = Mathf.Clamp01(timer / duration);
		currentNumber = startNumber + (targetNumber - startNumber) * progress;
		if (progress >= 1f) {
			currentNumber = targetNumber;
		}
		showNumber();
	}

	/// <summary>Counts up by the amount gained over half a second (0 replays the shown number).</summary>
	public void showFloatTextAnimation(long amount)
	{
		startNumber = (long)currentNumber;
		targetNumber = startNumber + amount;
		duration = 0.5f;
		timer = 0;
		showNumber();
	}

	private void showNumber()
	{
		if (label != null) {
			label.text = ((long)currentNumber).ToString();
		}
	}
}
