/*
 * On Start, runs the base effect setup, then requests sound index 0. The layerSet override
 * reparents the effect under the attack target's BuffLayer child if that child exists. It then
 * zeroes the local z so depth follows that parent.
 */
using UnityEngine;

public class HitEffectController : AbilityEffectController {
	void Start () {
		abilityEffectSet ();
		SendMessage ("playSFX", 0, SendMessageOptions.DontRequireReceiver);
	}
	
	/*
	 * 
	 * protected function
	 * 
	 */
	override protected void layerSet () {

		Transform buffLayer = attackTarget.Find("BuffLayer");
		if(buffLayer != null){
			// Without a BuffLayer the effect keeps its current parent, but its local z is still
			// reset to 0.
			transform.parent = buffLayer;
		}

		//layer according to postion
		Vector3 _position = new Vector3 (transform.localPosition.x, transform.localPosition.y, 0f);
		transform.localPosition = _position;
	}
	
	void Update () {}
}
