using UnityEngine;

/// <summary>
/// The PvE (cave) scene's root, on the "PvEcaveScene" object: its own navigation bars, which the
/// dialogs hide and show there instead of the village's, and the stage maps with their buttons.
/// </summary>
public class PvEcaveScene : MonoBehaviour
{
	/// <summary>A stage map: the buttons of its stages in order.</summary>
	[System.Serializable]
	public class StageMap
	{
		public UIButton[] buttons = new UIButton[0];
	}

	public NaviBars pveNaviBar;
	public StageMap[] maps = new StageMap[0];

	/// <summary>The scene's PvEcaveScene; null outside the PvE scene.</summary>
	public static PvEcaveScene getRuntime()
	{
		GameObject go = GameObject.Find("PvEcaveScene");
		return go == null ? null : go.GetComponent<PvEcaveScene>();
	}

	void Awake()
	{
		if (pveNaviBar == null) {
			pveNaviBar = GetComponentInChildren<NaviBars>(true);
		}
	}
}
