using UnityEngine;

/// <summary>
/// The village's slide-out panel that holds the combat bar (the way into battles).
/// </summary>
public class SLGSliderPanel : MonoBehaviour
{
	public CombatNaviBar combatNaviBar;

	public void show()
	{
		if (combatNaviBar != null) {
			combatNaviBar.show();
		}
	}

	public void hide()
	{
		if (combatNaviBar != null) {
			combatNaviBar.hide();
		}
	}
}
