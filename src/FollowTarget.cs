/*
 * Each frame, copies the set target's x and y onto this object and keeps its own z. It stops
 * following when no target is set.
 */
using UnityEngine;
/// <summary>
/// 特效持續跟蹤被攻擊者
/// </summary>
public class FollowTarget : MonoBehaviour {

	public Transform followhitTarget;

	void Start () {
	
	}
	
	void Update () {
		if (followhitTarget == null) {	
			return;
		}
		transform.position = new Vector3(followhitTarget.position.x, followhitTarget.position.y, transform.position.z);
	}
	
	public void setHitTarget (Transform target) {
		followhitTarget = target;
	}
}
