/*
 * Turns an attack into projectile spawn requests sent to the runtime projectile create manager.
 * There is one request per target. Targets come from the attached attack patterns when there are
 * any, otherwise from distGameObject. Projectiles that report back through projectileCreate are
 * tracked until their destroy delegate fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackController_Launcher : AttackController {
	
	private const float force = 100;
	private const float variance = 5;

	
	public Transform projectile;

	private PVPGameManager pvpGameManager;

	public List<AttackPattern> attackPatternList = new List<AttackPattern>() ;
	private List<Projectile> projectleList = new List<Projectile>();
	
	/// <summary>
	/// Merges the targets of every pattern, in list order, passing this controller's actor so each
	/// pattern can pick targets relative to it. Duplicates across patterns are kept, so a target
	/// found by two patterns gets two projectiles.
	/// </summary>
	private List<Transform> attackPatternListAttack () {
		PVPActor _self = (PVPActor)battleActor;
		List<Transform> dumy = new List<Transform> ();
		for (int i = 0; i < attackPatternList.Count; i++) {
			dumy .AddRange( attackPatternList[i].getAttackActorTransform (_self));
		}
		return dumy;
	}
	
	
	public override void onAttackerToAttack () {
		PVPActor _self = (PVPActor)battleActor;
		// When there is no actor, the damage value falls back to 0.
		float skilldps = (_self != null)? _self.dps:0;
		pvpGameManager = PVPGameManager.getRuntime();
		// Patterns take precedence: if any exist, distGameObject is ignored. With no patterns and
		// no target, nothing is spawned, but the pending lists are still cleared by the base call.
		if( attackPatternList.Count != 0){
			List<Transform> attackPatternGameObject = attackPatternListAttack();
			for(int i = 0;i <attackPatternGameObject.Count;i++){
				pvpGameManager.pvpProjectileCreateManager.setProjectileInfo(projectile, 
				                                                            attackPatternGameObject[i], 
				                                                            transform.position, 
				                                                            _self, 
				                                                            passOrderList, 
				                                                            buffList, 
				                                                            skilldps, 
				                                                            this );
			}
		}else if(distGameObject != null){
			pvpGameManager.pvpProjectileCreateManager.setProjectileInfo(projectile, 
			                                                            distGameObject, 
			                                                            transform.position, 
			                                                            _self, 
			                                                            passOrderList, 
			                                                            buffList, 
			                                                            skilldps, 
			                                                            this );
		}

		
		base.onAttackerToAttack ();
	}
	
	/// <summary>
	/// Sends a projectile request to the current target with fresh empty order and buff lists and
	/// zero damage, so it carries no skill effects. Nothing happens without a target.
	/// </summary>
	public void createEmptyProjectile () {
		PVPActor _self = (PVPActor)battleActor;
		if (distGameObject != null) {
			pvpGameManager = PVPGameManager.getRuntime ();
			List<IBattleBuff> tempBuffL = new List<IBattleBuff> ();
			List<IBattleOrder> tempOrderL = new List<IBattleOrder> ();
			pvpGameManager.pvpProjectileCreateManager.setProjectileInfo (
				projectile               , 
				distGameObject    , 
				transform.position       , 
				_self               , 
				tempOrderL, 
				tempBuffL ,
				0, 
				this 
			);
		}
	}
	
	
	/// <summary>
	/// Records a live projectile and subscribes to its destroy delegate, so projectileDestroy can
	/// drop it from the list and unsubscribe.
	/// </summary>
	public void projectileCreate (Projectile p) {
		projectleList.Add(p);
		p.projectileDestroyDelegate += this.projectileDestroy;
	}
	
	/// <summary>
	/// Ignores senders that have no Projectile component. Otherwise it unsubscribes first so the
	/// handler is not kept on a destroyed projectile.
	/// </summary>
	public void projectileDestroy (GameObject projectileSender) {
		Projectile projectile = projectileSender.GetComponent<Projectile>();
		if (projectile != null) {
			projectile.projectileDestroyDelegate -= projectileDestroy;
			projectleList.Remove(projectile);
		}
	}
}
