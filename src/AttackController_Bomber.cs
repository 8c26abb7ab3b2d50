/*
 * On attack, spawns the effect prefab at this object's position and gives it the actor, the target
 * and copies of the pending orders and buffs. It also subscribes the actor's onSlaveDestroy to the
 * effect's delegate.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackController_Bomber : AttackController {
	
	public  Transform effectPrefab ;

	public override void onAttackerToAttack()
	{
		PVPActor _self = (PVPActor)battleActor;
		Transform attackEffect = GameObject.Instantiate(effectPrefab  ,transform.position,Quaternion.identity );
		AbilityEffectController aec =attackEffect.GetComponent<AbilityEffectController>();
		// Copies are needed because the base call at the end clears the original lists.
		aec.passOrderList = new List<IBattleOrder>( passOrderList);
		aec.buffList  = new List<IBattleBuff> ( buffList);
		aec.setPVPActor(_self);
		aec.setHitTarget (distGameObject);
		aec.abilityEffectyDelegate +=_self.onSlaveDestroy;
		base.onAttackerToAttack ();
	}
}
