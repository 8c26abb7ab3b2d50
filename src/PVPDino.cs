using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The attacker's dino in a PvP raid. It walks to the nearest standing house and attacks it with
/// its attack controller once every attackInterval seconds (its kind's attack speed), each hit an
/// attack order of its attack (dps × attackInterval) through the buff system; it moves on when the
/// house falls, and is down when its HP runs out; the game manager reads its state to end the battle.
/// </summary>
public class PVPDino : PVPActor
{
	public enum AttackerState
	{
		idle,
		action,
		skill,
		dead,
		victory,
		fail
	}

	public AttackerState state = AttackerState.idle;
	/// <summary>
	/// Distance in x the dino keeps from the house it attacks.
	/// </summary>
	public float attackDistance = 2f;
	/// <summary>
	/// Seconds between two attacks.
	/// </summary>
	public float attackInterval = 1f;
	private int attackCooldownFrames;

	/// <summary>
	/// Takes its attack and element from the dino data on the same object: dps, the kind's attack
	/// speed and the dino's element.
	/// </summary>
	public override void init(ActorType type)
	{
		base.init(type);
		Dino dinoData = GetComponent<Dino>();
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		DinoStaticInfoObject setting;
		if (dinoData != null && dbManager != null && dbManager.dinoSettings.TryGetValue(dinoData.staticDataID, out setting) && setting.atkSpeed > 0) {
			dps = dinoData.dps;
			attackInterval = setting.atkSpeed;
		}
		if (dinoData != null && dinoData.dynamicData != null) {
			element = elementName(dinoData.dynamicData.element);
		}
		atkAnimationRate = attackInterval;
		if (attackController == null) {
			attackController = gameObject.AddComponent<AttackController_Striker>();
		}
		state = AttackerState.action;
	}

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
		switch (state) {
		case AttackerState.action:
			action();
			break;
		case AttackerState.dead:
		case AttackerState.fail:
			sendAnimationType(AttackerAnimationState.dead);
			break;
		case AttackerState.victory:
			sendAnimationType(AttackerAnimationState.victory);
			break;
		}
		if (aminationC != null) {
			aminationC.setAnimationSpeed(getAnimationSpeedRate(animationSpeed));
		}
		base.onGamePlayUpDate(frame);
	}

	private void action()
	{
		if (attackTarget == null || !attackTarget.isBuffActivatable()) {
			attackTarget = PVPHouse.nearestStanding(transform.position.x);
		}
		if (attackTarget == null) {
			sendAnimationType(AttackerAnimationState.idle);
			return;
		}
		float targetX = attackTarget.transform.position.x - attackDistance;
		if (Mathf.Abs(transform.position.x - targetX) > 0.01f && !isStunned) {
			if (moveController != null) {
				moveController.setMoveSpeedPercentage(getMoveSpeedRate(moveSpeed));
				moveController.moveToPostion(new Vector3(targetX, transform.position.y, transform.position.z));
			}
			sendAnimationType(AttackerAnimationState.walk);
		} else {
			if (moveController != null) {
				moveController.moveStop();
			}
			sendAnimationType(isStunned ? AttackerAnimationState.idle : AttackerAnimationState.attack);
			attack();
		}
	}

	public static string elementName(Element e)
	{
		switch (e) {
		case Element.fire:
			return BtConst.ElementFire;
		case Element.water:
			return BtConst.ElementWater;
		case Element.wood:
			return BtConst.ElementWood;
		default:
			return BtConst.ElementNone;
		}
	}

	private void attack()
	{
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
		attackController.onAttackerToAttack();
		float rate = getAnimationSpeedRate(1f);
		attackCooldownFrames = rate > 0 ? Mathf.Max(0, (int)(attackInterval * PVPGameManager.gameFrame / rate) - 1) : int.MaxValue;
	}

	public override void onHPClearn()
	{
		base.onHPClearn();
		if (state != AttackerState.dead && state != AttackerState.fail) {
			state = AttackerState.dead;
			dead();
			onActorDead();
		}
	}

	public override bool isBuffActivatable()
	{
		return state != AttackerState.dead && state != AttackerState.fail && state != AttackerState.victory;
	}
}
