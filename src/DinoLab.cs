using UnityEngine;

/// <summary>
/// The dino lab beside the zoos; tapping it opens the house dialogs for it, tapping its watchtower
/// the watchtower's exploration zones.
/// </summary>
public class DinoLab : MonoBehaviour
{
	void Start()
	{
		UIGeneralHouse avatar = GetComponentInChildren<UIGeneralHouse>();
		if (avatar != null)
			avatar.initialize(() => { WindowManager.getRuntime().open("houseDialogs", this); });
		UIEventListener watchtower = transform.Find("Watchtower").GetComponent<UIEventListener>();
		watchtower.OnTapDelegateList += go => WindowManager.getRuntime().open("houseDialogs", WindowManager.getRuntime().houseDialogs.watchtowerDlg);
	}
}
