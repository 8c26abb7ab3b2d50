/*
 * Ability effect that runs its setup on Start and places itself at the target's StatusEffectPoint.
 * It is then parented under the target's BuffLayer, with local z set to 0 and rotation reset.
 */
using UnityEngine;

public class TypeEffectController: AbilityEffectController {
	
	
	void Start () {
		abilityEffectSet();
	}


	protected override void layerSet(){
		Transform nowC = attackTarget.Find("BuffLayer");
		Transform statusPoint= attackTarget.Find("StatusEffectPoint");
		transform.position = statusPoint.position;
		transform.parent = nowC;
		Vector3 localP = new Vector3 (transform.localPosition.x, transform.localPosition.y, 0);
		transform.localPosition = localP;
		transform.rotation = Quaternion.identity;
	}
}
