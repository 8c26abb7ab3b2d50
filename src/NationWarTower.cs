using UnityEngine;

/// <summary>
/// The nation war tower at the end of the village, where the event bar's war button takes the
/// camera; tapping it goes to the nation war map.
/// </summary>
public class NationWarTower : MonoBehaviour
{
	public void initialize()
	{
		UIGeneralHouse avatar = GetComponentInChildren<UIGeneralHouse>();
		if (avatar != null)
			avatar.initialize(() => { LoadingScreen.loadNextScene("NationWar"); });
	}
}
