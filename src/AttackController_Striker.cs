/*
 * Melee-style attack. Each pending order becomes a queued battle event against the actor's current
 * attack target. Each pending buff goes onto the acting actor's own buff keeper. Optionally, one
 * ability effect is spawned per target found by each configured pattern group.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Pairs an effect prefab with the patterns whose targets each receive one instance of it. It is
/// serializable so it can be edited as part of a list.
/// </summary>
[System.Serializable]
public class EffectMakeInfo{
	public Transform abilityEffect;
	public List<AttackPattern> attackPatternList = new List<AttackPattern> ();
}

public class AttackController_Striker : AttackController {


	public List<EffectMakeInfo> effectMakeInfoList  = new List<EffectMakeInfo>();
	
	public override void onAttackerToAttack () {
		PVPActor attackActor = null;
		string element = "ElementNone";
		PVPActor attackController = (PVPActor)battleActor;
		if( attackController == null){
			return;
		}
		// For a projectile, events are credited to its launcher when it has one, otherwise to the
		// projectile itself. The element always comes from the projectile.
		if(attackController.actorType == ActorType.Projectile){
			Projectile pvpProject = (Projectile)attackController;
			attackActor = ( pvpProject.projectileLauncher != null)? pvpProject.projectileLauncher : pvpProject;
			element = pvpProject.getCurrentElement();
		}else{
			attackActor = attackController;
			element = attackActor.getCurrentElement();
		}

		if( attackActor == null){
			return;
		}
		
		// Each order yields its own event aimed at the single attack target, or at an empty target
		// array when there is none.
		for (int i = 0; i < passOrderList.Count; i++) {
			BtEvent eventCache = BtEventManager.getRuntime().createEvent( attackActor, (BuffStaticInfoObject.Order)passOrderList[i] );
			eventCache.currentTargets = attackController.attackTarget == null ? new BtEvent.ISender[0] : new BtEvent.ISender[]{ attackController.attackTarget };
			eventCache.originElement = element;
			BtEventManager.getRuntime().addEventCache( eventCache );
		}
		passOrderList.Clear();
		
		// Buffs go onto the attacking actor itself, not onto the target.
		for (int i = 0; i < buffList.Count; i++) {
			if (attackController != null) {
				attackController.getIBuffKeeper().addBuff (buffList [i]);
			}
		}
		
		buffList.Clear();



		//多元件的能力廷技能處理
		if(effectMakeInfoList .Count !=0){
			for(int j =0;j <effectMakeInfoList.Count;j ++){
				List<AttackPattern> attackPatternList = effectMakeInfoList[j].attackPatternList;
				List<Transform> attackPatternGameObjects  = new List<Transform> ();
				for(int i = 0;i <attackPatternList.Count;i++){
					attackPatternGameObjects .AddRange(  attackPatternList[i].getAttackActorTransform());
				}
				// Each target gets its own effect instance, created at the origin. The effect is
				// then handed its hit target.
				for(int i = 0;i <attackPatternGameObjects.Count;i++){
					Transform effectPrefab = GameObject.Instantiate( effectMakeInfoList[j].abilityEffect ,new Vector3(),Quaternion.identity );
					AbilityEffectController aec =effectPrefab.GetComponent<AbilityEffectController>();
					aec.setHitTarget( attackPatternGameObjects[i]  );
				}
			}
		}
		
		base.onAttackerToAttack ();
	}
}
