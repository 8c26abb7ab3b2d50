using UnityEngine;

/// <summary>The sign beside the last dino zoo; tapping it opens the house dialogs to build a new zoo.</summary>
public class BuildZooSign : MonoBehaviour
{
	public TribalManager tribalManager;

	public void initialize(TribalManager tribalManager)
	{
		this.tribalManager = tribalManager;
		UIGeneralHouse avatar = GetComponentInChildren<UIGeneralHouse>();
		if (avatar != null)
			avatar.initialize(() => { WindowManager.getRuntime().open("houseDialogs", this); });
	}
}
