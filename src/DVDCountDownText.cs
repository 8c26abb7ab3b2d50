using UnityEngine;

/// <summary>
/// The arena's fight clock: shows the play time left in whole seconds.
/// </summary>
public class DVDCountDownText : MonoBehaviour
{
	public UILabel timeLabel;
	private int shownSeconds = -1;

	void Update()
	{
		DVDGameManager manager = DVDGameManager.getRuntime();
		if (manager == null || timeLabel == null) {
			return;
		}
		int seconds = Mathf.CeilToInt(Mathf.Max(manager.playGameTime, 0f));
		if (seconds != shownSeconds) {
			shownSeconds = seconds;
			timeLabel.text = (seconds / 60) + ":" + (seconds % 60).ToString("00");
		}
	}
}
