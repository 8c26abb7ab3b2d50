using UnityEngine;

/// <summary>The nation war tower at the end of the village; tapping it opens the nation war dialogs.</summary>
public class NationWarTower : MonoBehaviour
{
	public void initialize()
	{
		UIGeneralHouse avatar = GetComponentInChildren<UIGeneralHouse>();
		if (avatar != null)
			avatar.initialize(() => { WindowManager.getRuntime().open("nationWarDialogs"); });
	}
}
