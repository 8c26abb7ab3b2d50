using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A shot in a PvP raid: it flies at speed units a second toward its target, and on arrival
/// hands the orders and buffs its launcher gave it to its own attack controller (a striker),
/// then removes itself. Its events are credited to the launcher, and it carries the launcher's
/// element from the moment it was fired.
/// </summary>
public class Projectile : PVPActor
{
	public PVPActor projectileLauncher;
	public VoidDelegate projectileDestroyDelegate;
	public float speed = 10f;

	private Transform target;
	private List<IBattleOrder> orders = new List<IBattleOrder>();
	private List<IBattleBuff> buffs = new List<IBattleBuff>();
	private bool arrived;

	/// <summary>
	/// The lists are copied, since the launcher clears its own after firing.
	/// </summary>
	public void setProjectileInfo(Transform target, PVPActor launcher, List<IBattleOrder> orders, List<IBattleBuff> buffs, float dps)
	{
		init(ActorType.Projectile);
		this.target = target;
		projectileLauncher = launcher;
		this.orders = new List<IBattleOrder>(orders);
		this.buffs = new List<IBattleBuff>(buffs);
		this.dps = dps;
		if (launcher != null) {
			element = launcher.getCurrentElement();
		}
		if (target != null) {
			attackTarget = target.GetComponent<PVPActor>();
		}
	}

	public override void onGamePlayUpDate(int frame)
	{
		if (arrived) {
			return;
		}
		if (target == null) {
			destroyProjectile();
			return;
		}
		Vector3 goal = new Vector3(target.position.x, target.position.y, transform.position.z);
		transform.position = Vector3.MoveTowards(transform.position, goal, speed / PVPGameManager.gameFrame);
		if (transform.position == goal) {
			arrived = true;
			hit();
		}
		base.onGamePlayUpDate(frame);
	}

	private void hit()
	{
		if (attackController != null) {
			attackController.setActor(this);
			attackController.passOrderList = new List<IBattleOrder>(orders);
			attackController.buffList = new List<IBattleBuff>(buffs);
			attackController.distGameObject = target;
			attackController.onAttackerToAttack();
		}
		IHitTarget hitTarget = target.GetComponent<IHitTarget>();
		if (hitTarget != null) {
			hitTarget.onHit((int)dps, CreatHitFloatTextController.FloatTextType.DEFAULT);
		}
		destroyProjectile();
	}

	private void destroyProjectile()
	{
		if (projectileDestroyDelegate != null) {
			projectileDestroyDelegate(gameObject);
		}
		if (projectileLauncher != null) {
			projectileLauncher.onSlaveDestroy(gameObject);
		}
		onActorDestroy();
		GameObject.Destroy(gameObject);
	}

	public override bool isBuffActivatable()
	{
		return !arrived;
	}
}
