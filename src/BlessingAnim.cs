using UnityEngine;

/// <summary>
/// The effect of a blessing around the totem: it plays its "start" then loops; End plays "end" and
/// removes it.
/// </summary>
public class BlessingAnim : MonoBehaviour
{
	public float endTime = 1f;
	TribalManager tribalManager;
	SkeletonAnimation sAnim;

	public void initialize(TribalManager tribalManager)
	{
		this.tribalManager = tribalManager;
		sAnim = GetComponentInChildren<SkeletonAnimation>();
		if (sAnim != null && sAnim.state != null)
		{
			sAnim.state.SetAnimation(0, "start", false);
			sAnim.state.AddAnimation(0, "loop", true, 0);
		}
	}

	public void End()
	{
		if (sAnim != null && sAnim.state != null)
			sAnim.state.SetAnimation(0, "end", false);
		Destroy(gameObject, endTime);
	}
}
