using UnityEngine;

/// <summary>
/// The attacker's dino in a PvP raid. It walks to the nearest standing house and attacks it with
/// its attack controller on the "attack" Spine event, moves on when the house falls, and is down
/// when its HP runs out; the game manager reads its state to end the battle.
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

	public override void init(ActorType type)
	{
		base.init(type);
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
			attackTarget = findNearestHouse();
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
		}
	}

	private PVPActor findNearestHouse()
	{
		PVPActor nearest = null;
		float distance = float.MaxValue;
		foreach (PVPActor actor in PVPEnvironment.getActors()) {
			PVPHouse house = actor as PVPHouse;
			if (house == null || house.state == PVPHouse.DefenserState.dead) {
				continue;
			}
			float d = Mathf.Abs(house.transform.position.x - transform.position.x);
			if (d < distance) {
				distance = d;
				nearest = house;
			}
		}
		return nearest;
	}

	public override void onSpineEvent(Spine.AnimationState animationState, int trackIndex, Spine.Event e)
	{
		if (state == AttackerState.action && attackTarget != null && e.ToString().Contains("attack") && attackController != null) {
			attackController.setActor(this);
			attackController.distGameObject = attackTarget.transform;
			attackController.onAttackerToAttack();
		}
		base.onSpineEvent(animationState, trackIndex, e);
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
