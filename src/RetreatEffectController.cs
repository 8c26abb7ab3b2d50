using UnityEngine;
using System.Collections;

/// <summary>
/// The smoke a retreating soldier leaves in: it follows the soldier for duration seconds, then
/// calls back (the soldier then leaves) and removes itself.
/// </summary>
public class RetreatEffectController : MonoBehaviour
{
	public float duration = 0.6f;
	private Transform follow;
	private VoidDelegate finishDelegate;

	public void init(Transform target, VoidDelegate callBack)
	{
		follow = target;
		finishDelegate = callBack;
		StartCoroutine(play());
	}

	private IEnumerator play()
	{
		float timer = 0;
		while (timer < duration) {
			if (follow != null) {
				transform.position = new Vector3(follow.position.x, follow.position.y, transform.position.z);
			}
			timer += Time.deltaTime;
			yield return null;
		}
		if (finishDelegate != null && follow != null) {
			finishDelegate(follow.gameObject);
		}
		Destroy(gameObject);
	}
}
