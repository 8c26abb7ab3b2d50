using UnityEngine;

/// <summary>
/// The shark soldier's knife: each hit plays the swing of the current hit level (how many shark
/// buffs the soldier holds), and the knife animation follows the game frames.
/// </summary>
public class SharkSoldierKnife : MonoBehaviour
{
	public SkeletonAnimation sAnim;
	public int hitLevel = 0;

	public void onHit()
	{
		if (sAnim != null) {
			sAnim.state.SetAnimation(0, "hit_" + Mathf.Max(hitLevel, 0), false);
		}
	}

	public void onGamePlayUpDate()
	{
		if (sAnim != null) {
			sAnim.Update(1.0f / PVPGameManager.gameFrame);
		}
	}
}
