using UnityEngine;

/// <summary>
/// The battle's skill bar. Its AI button switches the dino between following the player's
/// commands and fighting on its own.
/// </summary>
public class PVPSkillUI : MonoBehaviour
{
	public UIButton aiBtn;
	public bool isAIOn { get; private set; }

	void Start()
	{
		if (aiBtn != null) {
			UIEventListener listener = aiBtn.GetComponent<UIEventListener>();
			if (listener == null) {
				listener = aiBtn.gameObject.AddComponent<UIEventListener>();
			}
			listener.OnTapDelegateList += onAIButtonTap;
		}
	}

	private void onAIButtonTap(GameObject go)
	{
		isAIOn = !isAIOn;
		if (aiBtn != null) {
			aiBtn.color = isAIOn ? Color.white : Color.gray;
		}
	}
}
