using UnityEngine;

/// <summary>
/// The shield mask over a soldier, flashed each time a shield absorbs a hit.
/// </summary>
public class ProtectingMaskAnimation : MonoBehaviour
{
	public SkeletonAnimation sAnim;
	public string showAnimation = "protect";

	public void protectingMaskShow()
	{
		if (sAnim != null) {
			sAnim.state.SetAnimation(0, showAnimation, false);
		}
	}
}
