using UnityEngine;

/// <summary>The dino lab beside the zoos; tapping it opens the house dialogs for it.</summary>
public class DinoLab : MonoBehaviour
{
	void Start()
	{
		UIGeneralHouse avatar = GetComponentInChildren<UIGeneralHouse>();
		if (avatar != null)
			avatar.initialize(() => { WindowManager.getRuntime().open("houseDialogs", this); });
	}
}
