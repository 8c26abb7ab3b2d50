using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Creates the projectiles of a PvP raid: one instance of the launcher's prefab per shot, placed
/// at the launch point and handed its target, orders, buffs and damage.
/// </summary>
public class PVPProjectileCreateManager : MonoBehaviour
{
	public Projectile setProjectileInfo(Transform prefab, Transform target, Vector3 position, PVPActor launcher, List<IBattleOrder> orders, List<IBattleBuff> buffs, float dps, AttackController_Launcher launcherController)
	{
		if (prefab == null || target == null) {
			return null;
		}
		Transform shot = GameObject.Instantiate(prefab, position, Quaternion.identity);
		Projectile projectile = shot.GetComponent<Projectile>();
		if (projectile == null) {
			projectile = shot.gameObject.AddComponent<Projectile>();
		}
		projectile.setProjectileInfo(target, launcher, orders, buffs, dps);
		if (launcherController != null) {
			launcherController.projectileCreate(projectile);
		}
		return projectile;
	}
}
