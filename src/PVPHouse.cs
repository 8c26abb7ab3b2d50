using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A defender's house in a PvP raid. Defense towers (isDefenceTower) shoot at the nearest attacker
/// in range with their attack controller every attackInterval seconds, each shot an attack order of
/// the tower's attack; every house is down when its HP runs out, which the game manager counts for
/// the win.
/// </summary>
public class PVPHouse : PVPActor
{
	public enum DefenserState
	{
		idle,
		attack,
		dead
	}

	public DefenserState state = DefenserState.idle;
	public bool isDefenceTower = false;
	public float attackRange = 6f;
	public float attackInterval = 1f;
	private int attackCooldownFrames;

	void OnDestroy()
	{
		onActorDestroy();
	}

	public override void onGamePlayUpDate(int frame)
	{
		PVPGameManager manager = PVPGameManager.getRuntime();
		if (manager != null && manager.gameStep == PVPGameManager.PVPGameStep.GamePlay) {
			buffKeeper.updateKeeper(1);
		}
		if (state != DefenserState.dead && isDefenceTower && attackController != null) {
			defend();
		}
		base.onGamePlayUpDate(frame);
	}

	private void defend()
	{
		if (attackTarget == null || !attackTarget.isBuffActivatable() || Mathf.Abs(attackTarget.transform.position.x - transform.position.x) > attackRange) {
			attackTarget = findTarget();
		}
		if (attackTarget == null) {
			state = DefenserState.idle;
			return;
		}
		state = DefenserState.attack;
		if (attackCooldownFrames > 0) {
			attackCooldownFrames--;
			return;
		}
		if (isStunned) {
			return;
		}
		attackController.setActor(this);
		attackController.passOrderList = new List<IBattleOrder> { BuffStaticInfoObject.Order.OnAttack };
		attackController.distGameObject = attackTarget.transform;
		// A launcher with attack patterns shoots through them (each fires it at its own targets).
		AttackController_Launcher launcher = attackController as AttackController_Launcher;
		if (launcher != null && launcher.attackPatternList.Count > 0) {
			launcher.attackPatternList.ForEach(x => x.onPatternAttack());
		} else {
			attackController.onAttackerToAttack();
		}
		float rate = getAnimationSpeedRate(1f);
		attackCooldownFrames = rate > 0 ? (int)(attackInterval * PVPGameManager.gameFrame / rate) : int.MaxValue;
	}

	private PVPActor findTarget()
	{
		PVPActor nearest = null;
		float distance = attackRange;
		foreach (PVPActor actor in PVPEnvironment.getActors()) {
			if (actor == null || actor == this || !(actor is Soldier || actor is PVPDino) || !actor.isBuffActivatable()) {
				continue;
			}
			float d = Mathf.Abs(actor.transform.position.x - transform.position.x);
			if (d <= distance) {
				distance = d;
				nearest = actor;
			}
		}
		return nearest;
	}

	public override void onHPClearn()
	{
		base.onHPClearn();
		if (state != DefenserState.dead) {
			state = DefenserState.dead;
			dead();
			onActorDead();
		}
	}

	public override bool isBuffActivatable()
	{
		return state != DefenserState.dead;
	}

	/// <summary>The standing house nearest to x, or null when all have fallen.</summary>
	public static PVPHouse nearestStanding(float x)
	{
		PVPHouse nearest = null;
		float distance = float.MaxValue;
		foreach (PVPActor actor in PVPEnvironment.getActors()) {
			PVPHouse house = actor as PVPHouse;
			if (house == null || house.state == PVPHouse.DefenserState.dead) {
				continue;
			}
			float d = Mathf.Abs(house.transform.position.x - x);
			if (d < distance) {
				distance = d;
				nearest = house;
			}
		}
		return nearest;
	}
}
