using UnityEngine;

/// <summary>
/// Marks the units a dino skill hits: each hit target gets the highlight prefab shown on it for
/// highlightTime seconds.
/// </summary>
public class DinoSkillActor : MonoBehaviour
{
	public Transform highlightPrefab;
	public float highlightTime = 0.5f;

	public void hightLightSet(Transform target)
	{
		if (target == null || highlightPrefab == null) {
			return;
		}
		Transform mark = GameObject.Instantiate(highlightPrefab, target.position, Quaternion.identity);
		mark.parent = target;
		Destroy(mark.gameObject, highlightTime);
	}
}
