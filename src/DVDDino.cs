/*
 * Runs one arena fighter on game frames: the game's per-frame call ticks its buff keeper and
 * counts down frame timers for attacks and skills, while Unity's Update plays the roar and fail
 * animations in real time. Hits are not applied directly but queued as Damage events for its
 * attack target. Incoming damage, heals, knockbacks and buff changes come back through the IActor
 * callbacks. init must run first, since it creates the buff keeper that onDamaged uses.
 */
using UnityEngine;

/// <summary>
/// One of the two dinos of an arena fight. While in action it attacks its target once per
/// attack interval (scaled by its attack-speed buffs), charging energy with each hit; with full
/// energy it casts its skill, a stronger hit that takes skillTime seconds during which the fight
/// pauses for the skill show. A stunned (dizzy) dino does nothing. Damage and heals come as
/// arena buff events. It is down when its HP runs out; the winner roars (dinoWinRoar, then
/// roarOver) and the loser plays its fail animation.
/// </summary>
public class DVDDino : MonoBehaviour, DvdBuffKeeper.IActor
{
	public enum AttackerState
	{
		idle,
		readyToFight,
		action,
		dead,
		victory,
		fail
	}

	public enum ActionState
	{
		idle,
		attack,
		skill
	}

	public AttackerState state = AttackerState.idle;
	public ActionState actionState = ActionState.idle;
	public DVDDino attackTarget;

	public float maxHP = 1f;
	/// <summary>
	/// Share of HP left, 0..1.
	/// </summary>
	public float hp = 1f;
	/// <summary>
	/// Damage a second before buffs.
	/// </summary>
	public float dps;
	public string element = DvdConst.ElementNone;
	/// <summary>
	/// Skill energy, 0..maxEnergy.
	/// </summary>
	public float energy;
	public float maxEnergy = 100f;
	public float energyPerAttack = 10f;
	public float attackInterval = 1f;
	public float skillTime = 2f;
	public float skillRate = 3f;
	public float animationSpeed = 1f;
	public float roarTime = 1.5f;
	public float failTime = 1.5f;

	public bool dinoWinRoar;
	public bool roarOver;

	private DvdBuffKeeper buffKeeper;
	private SkeletonAnimation sAnim;
	/// <summary>
	/// Game frames left before the next normal attack; counts down by one in each onGamePlayUpDate
	/// while acting.
	/// </summary>
	private int attackFrames;
	private int skillFrames;
	private float victoryTimer;
	private float failTimer;
	/// <summary>
	/// Name of the last animation set; playAnimation skips a repeat of it, and setting it to null
	/// makes the next call restart even the same animation.
	/// </summary>
	private string currentAnimation;

	public void init(float maxHP, float dps, string element)
	{
		// The floor of 1 keeps the divisions by maxHP in heal and onDamaged away from zero.
		this.maxHP = Mathf.Max(maxHP, 1f);
		this.dps = dps;
		this.element = element;
		hp = 1f;
		energy = 0;
		buffKeeper = new DvdBuffKeeper(this);
		sAnim = GetComponentInChildren<SkeletonAnimation>();
		playAnimation("idle", true);
	}

	#region values
	public float getHP()
	{
		return hp * maxHP;
	}

	public float getATK()
	{
		float rate = buffKeeper != null ? buffKeeper.getChangeAbilityValue(DvdAbility.ChangeAtkPower) : 1f;
		// Damage of one hit: with dps 20, attackInterval 1.5 and an attack-power rate of 1.2, one
		// hit deals 20 * 1.5 * 1.2 = 36.
		return dps * attackInterval * rate;
	}

	public float getSkillEnergyRatio()
	{
		return maxEnergy > 0 ? Mathf.Clamp01(energy / maxEnergy) : 0;
	}

	public bool isDinoDizzy()
	{
		return buffKeeper != null && buffKeeper.hasAbility(DvdAbility.Stunned);
	}

	public DvdBuffKeeper getBuffKeeper()
	{
		return buffKeeper;
	}
	#endregion

	#region fight
	public void addEnergy(float amount)
	{
		energy = Mathf.Clamp(energy + amount, 0, maxEnergy);
	}

	public void heal(float amount)
	{
		if (state == AttackerState.dead || amount <= 0) {
			return;
		}
		// Converts the share to HP, adds, and converts back; with maxHP 200 at hp 0.5, healing 30
		// gives (100 + 30) / 200 = 0.65, and the result never passes 1.
		hp = Mathf.Clamp01((getHP() + amount) / maxHP);
	}

	public void onGamePlayUpDate(int frame)
	{
		if (buffKeeper != null) {
			// Buffs tick before the state check, so their durations run even while the dino is
			// idle, dizzy or out of the fight.
			buffKeeper.updateKeeper(1);
		}
		if (state != AttackerState.action || attackTarget == null) {
			return;
		}
		if (isDinoDizzy()) {
			playAnimation("dizzy", true);
			return;
		}
		// While a skill plays, the attack countdown stands still and the hit lands only when
		// skillFrames runs out, at skillRate times the normal damage.
		if (actionState == ActionState.skill) {
			skillFrames--;
			if (skillFrames <= 0) {
				sendDamage(getATK() * skillRate);
				actionState = ActionState.attack;
			}
			return;
		}
		actionState = ActionState.attack;
		if (attackFrames > 0) {
			attackFrames--;
			return;
		}
		// Full energy turns this attack into a skill and empties the bar; the skill lasts
		// skillTime seconds counted in game frames.
		if (energy >= maxEnergy) {
			energy = 0;
			actionState = ActionState.skill;
			skillFrames = (int)(skillTime * DVDGameManager.gameFrame);
			playAnimation("skill", false);
			return;
		}
		playAnimation("attack", false);
		sendDamage(getATK());
		addEnergy(energyPerAttack);
		float speedRate = buffKeeper != null ? buffKeeper.getChangeAbilityValue(DvdAbility.ChangeAtkSpeed) : 1f;
		// If gameFrame were 30, an interval of 1 and a speed rate of 1.5 give 20 frames; a rate of
		// 0 or below sets int.MaxValue, so the dino makes no further attack.
		attackFrames = speedRate > 0 ? (int)(attackInterval * DVDGameManager.gameFrame / speedRate) : int.MaxValue;
	}

	private void sendDamage(float damage)
	{
		// The damage rides in refConst, and the order goes to the event queue aimed only at
		// attackTarget.
		DvdBuffSetting.Order order = new DvdBuffSetting.Order();
		order.type = DvdEvent.OrderType.Damage;
		order.orderTarget = DvdTarget.Current;
		order.refConst = damage;
		DvdEvent eventCache = new DvdEvent(this, order);
		eventCache.currentTargets = new DvdBuffKeeper.IActor[] { attackTarget };
		DvdEventManager.getRuntime().addEventCache(eventCache);
	}
	#endregion

	#region animation
	private void playAnimation(string animationName, bool loop)
	{
		if (sAnim == null || currentAnimation == animationName) {
			return;
		}
		currentAnimation = animationName;
		sAnim.state.SetAnimation(0, animationName, loop);
	}

	public void resetVictoryAnimation()
	{
		victoryTimer = 0;
		currentAnimation = null;
	}

	public bool isFailAnimationFinish()
	{
		return state == AttackerState.fail && failTimer >= failTime;
	}

	void Update()
	{
		switch (state) {
		case AttackerState.victory:
			playAnimation("roar", false);
			// With roarTime 1.5 and animationSpeed 1, dinoWinRoar turns on after 0.75 seconds and
			// roarOver after 1.5.
			victoryTimer += Time.deltaTime * animationSpeed;
			if (victoryTimer >= roarTime * 0.5f) {
				dinoWinRoar = true;
			}
			if (victoryTimer >= roarTime) {
				roarOver = true;
			}
			break;
		case AttackerState.fail:
		// failTimer advances in both states, but isFailAnimationFinish reports only for fail.
		case AttackerState.dead:
			playAnimation("dead", false);
			failTimer += Time.deltaTime * animationSpeed;
			break;
		case AttackerState.readyToFight:
			playAnimation("ready", true);
			break;
		}
	}
	#endregion

	#region DvdBuffKeeper.IActor
	public void onBuffAdded(DvdBuff buff)
	{
		if (buff.hasAbility(DvdAbility.Stunned)) {
			playAnimation("dizzy", true);
		}
	}

	public void onBuffUpdate(DvdBuff buff)
	{
		if (buff.hasAbility(DvdAbility.Stunned)) {
			// Keeps the countdown at 1 or more during a stun, so after it ends at least one frame
			// passes before the next attack.
			attackFrames = Mathf.Max(attackFrames, 1);
		}
	}

	public void onBuffRemoved(DvdBuff buff)
	{
		if (buff.hasAbility(DvdAbility.Stunned)) {
			currentAnimation = null;
		}
	}

	public bool isBuffActivatable()
	{
		return state != AttackerState.dead && state != AttackerState.fail;
	}

	public void onBuffCast(DvdBuff rootBuff, DvdCastType castType, DvdBuff castBuff, DvdBuffKeeper castKeeper, DvdCastEffect castEffect, DvdTarget castTarget, DvdBuffKeeper.IActor[] currentTargets)
	{
		if (castEffect != DvdCastEffect.None && castType != DvdCastType.DurationEnd && BattleEffectCreateManager.getRuntime() != null) {
			BattleEffectCreateManager.getRuntime().createCastEffect(castEffect, transform.position);
		}
	}

	public string getPrimaryElement()
	{
		return element;
	}

	public void onDamaged(DvdEvent eventCache, float damage)
	{
		if (state == AttackerState.dead || damage <= 0) {
			return;
		}
		// With maxHP 200 at hp 0.5, 30 damage leaves (100 - 30) / 200 = 0.35.
		hp = Mathf.Clamp01((getHP() - damage) / maxHP);
		if (BattleEffectCreateManager.getRuntime() != null) {
			BattleEffectCreateManager.getRuntime().createHitEffect(transform.position, (int)damage);
		}
		// A dead dino leaves the action state, so onGamePlayUpDate stops attacking for it, and its
		// buffs are cleared.
		if (hp <= 0) {
			state = AttackerState.dead;
			actionState = ActionState.idle;
			buffKeeper.removeAllBuffs();
		}
	}

	public void onHealed(DvdEvent eventCache, float amount)
	{
		heal(amount);
	}

	public void onKnocked(DvdEvent eventCache, float distance, float time)
	{
		// Pushes the dino along x away from the way it faces, by the whole distance in one step.
		float facing = transform.localScale.x >= 0 ? 1f : -1f;
		transform.position -= new Vector3(facing * distance, 0, 0);
	}

	public void onBuffAddedEvent(DvdEvent eventCache)
	{
		currentAnimation = null;
	}

	public void onBuffRemovedEvent(DvdEvent eventCache)
	{
		currentAnimation = null;
	}
	#endregion
}
