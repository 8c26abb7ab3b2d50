/*
 * Sets a unit up in init: it creates the buff keeper, collects the HP, animation, movement,
 * attack, effect and Spine components on the same object, and registers the unit with
 * PVPEnvironment so target selectors can find it. The buff system then calls back into onDamaged,
 * onHealed, onKnocked, onRobbed, onCreateOrder and the onBuff methods, which turn results into HP
 * changes, float texts and effects. Each game frame onGamePlayUpDate moves an active knock-back
 * one step and switches the stunned animation when stun starts or ends. Subclasses drive dying and
 * death, and fire the dead, hit and destroy delegate lists; onActorDestroy also unregisters the
 * unit.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every unit in a PvP raid (soldiers, the dino, houses, projectiles, villagers). It owns
/// the unit's buff keeper and hit points, reads its speed and attack from the buffs, takes the
/// results of buff-system events (damage, heal, knock, robbery, create) and forwards Spine
/// animation events to the subclass. The game manager ticks it through onGamePlayUpDate once per
/// game frame.
/// </summary>
public abstract class PVPActor : MonoBehaviour, IBattleActor, BtEvent.ISender, BtBuffKeeper.IActor
{
	public enum AttackerAnimationState
	{
		idle,
		walk,
		attack,
		dead,
		victory,
		retreat,
		skill
	}

	/// <summary>
	/// Set only in init; getFloatTextType and the environment's target selectors branch on it.
	/// </summary>
	public ActorType actorType { get; protected set; }
	/// <summary>
	/// The current attack target; the Current and House target selectors resolve to it, and dead
	/// clears it.
	/// </summary>
	public PVPActor attackTarget;
	/// <summary>
	/// Damage a second before buffs.
	/// </summary>
	public float dps;
	/// <summary>
	/// Base speed; getMoveSpeedRate multiplies it by the ChangeMoveSpeed buff value.
	/// </summary>
	public float moveSpeed = 1f;
	public float animationSpeed = 1f;
	/// <summary>
	/// Share of dps one attack animation deals (set from the attack event's value).
	/// </summary>
	public float atkAnimationRate = 1f;
	public string element = BtConst.ElementNone;
	public AttackController attackController;

	/// <summary>
	/// Each list is called through callDelegates with this actor's gameObject as the argument.
	/// </summary>
	public DelegateList<VoidDelegate> actorDeadDelegate = new DelegateList<VoidDelegate>();
	public DelegateList<VoidDelegate> actorDestroyDelegate = new DelegateList<VoidDelegate>();
	public DelegateList<VoidDelegate> actorHitDelegate = new DelegateList<VoidDelegate>();

	protected HPController hpController;
	protected IAminationController aminationC;
	protected PVPMoveController moveController;
	protected SkeletonFixedAnimation sAnim;
	protected BtBuffKeeper buffKeeper;

	/// <summary>
	/// True from onKnocked until the knock's last frame has moved, or until dead clears it.
	/// </summary>
	protected bool isKnocked;
	protected bool isDying;
	/// <summary>
	/// Once intoDying sets this, healing and buff activation stay allowed even at zero HP (see
	/// onHealed and isBuffActivatable).
	/// </summary>
	protected bool intoDyingState;

	/// <summary>
	/// Frames of knock-back still to move and the x offset of each frame, both set by onKnocked.
	/// </summary>
	private int knockFramesLeft;
	private float knockStepX;
	/// <summary>
	/// Stun state seen on the previous frame, so the stunned animation is only played when the
	/// state changes.
	/// </summary>
	private bool lastStunned;
	private EffectMaker[] actorEffectMakers;

	protected virtual string curseAnimationString {
		get { return string.Empty; }
	}

	protected virtual string destroyArmourString {
		get { return string.Empty; }
	}

	public bool isStunned {
		get { return buffKeeper != null && buffKeeper.hasAbility(enumAbility.Stunned); }
	}

	/// <summary>
	/// Must run before any buff or HP call, because the buff keeper only exists after this; dead()
	/// uses it without a null check.
	/// </summary>
	public virtual void init(ActorType type)
	{
		actorType = type;
		buffKeeper = new BtBuffKeeper(this, this);
		hpController = GetComponent<HPController>();
		// Adds an HPController when none exists, so a unit set up by init always has HP values to
		// read.
		if (hpController == null) {
			hpController = gameObject.AddComponent<HPController>();
		}
		aminationC = GetComponent<IAminationController>();
		moveController = GetComponent<PVPMoveController>();
		// An attack controller set beforehand, in the inspector or by a subclass, is kept.
		if (attackController == null) {
			attackController = GetComponent<AttackController>();
		}
		actorEffectMakers = GetComponentsInChildren<EffectMaker>();
		sAnim = GetComponent<SkeletonFixedAnimation>();
		// EnemyPeople units get no Spine handlers, so they get no event effects, no victory reset
		// and no speed refresh at animation start.
		if (sAnim != null && type != ActorType.EnemyPeople) {
			sAnim.state.Event += new Spine.AnimationState.EventDelegate(onSpineEvent);
			sAnim.state.End += new Spine.AnimationState.StartEndDelegate(onSpineEndEvent);
			sAnim.state.Start += new Spine.AnimationState.StartEndDelegate(onSpineStartEvent);
		}
		// Registration is what lets findActors, getDino and the house getters see this unit.
		PVPEnvironment.addActor(this);
	}

	#region values
	public BtBuffKeeper getBuffKeeper()
	{
		return buffKeeper;
	}

	public IBattleBuffKeeper getIBuffKeeper()
	{
		return buffKeeper;
	}

	public float getHP()
	{
		return hpController != null ? hpController.currentHP : 0;
	}

	public float getMaxHP()
	{
		return hpController != null ? hpController.MaxHP : 0;
	}

	public float getHPRatio()
	{
		// HP here is the controller's ratio, not an amount; onDamaged also tests it against 0.
		return hpController != null ? hpController.HP : 0;
	}

	public float getOriginalDPS()
	{
		return dps;
	}

	/// <summary>
	/// The attack of one animation before buffs.
	/// </summary>
	public float getOriginalATK()
	{
		// Example: dps 30 with atkAnimationRate 1.5 gives 45 for one attack animation.
		return dps * atkAnimationRate;
	}

	/// <summary>
	/// The attack of one animation with the ChangeAtkPower buffs.
	/// </summary>
	public float getATK()
	{
		// Before init there is no keeper and the rate is 1; with a ChangeAtkPower value of 1.2 the
		// 45 above becomes 54.
		float rate = buffKeeper != null ? buffKeeper.getChangeAbilityValue(enumAbility.ChangeAtkPower) : 1f;
		return getOriginalATK() * rate;
	}

	public string getCurrentElement()
	{
		// After init the buff keeper decides the element, so buffs can override the element field.
		return buffKeeper != null ? buffKeeper.getElement() : element;
	}

	public float getMoveSpeedRate(float speed)
	{
		return buffKeeper != null ? speed * buffKeeper.getChangeAbilityValue(enumAbility.ChangeMoveSpeed) : speed;
	}

	public float getAnimationSpeedRate(float speed)
	{
		return buffKeeper != null ? speed * buffKeeper.getChangeAbilityValue(enumAbility.ChangeAtkSpeed) : speed;
	}
	#endregion

	#region game frame
	public virtual void onGamePlayUpDate(int frame)
	{
		// Moves one knock step; on the last step the knocked state and its animation end.
		if (knockFramesLeft > 0) {
			transform.position += new Vector3(knockStepX, 0, 0);
			knockFramesLeft--;
			if (knockFramesLeft == 0) {
				isKnocked = false;
				if (aminationC != null) {
					aminationC.playKnockedAnimation(false);
				}
			}
		}
		// Compares with the previous frame, so playStunnedAnimation(true) or (false) runs once per
		// change, not every frame.
		bool stunned = isStunned;
		if (stunned != lastStunned) {
			lastStunned = stunned;
			if (aminationC != null) {
				aminationC.playStunnedAnimation(stunned);
			}
		}
	}

	/// <summary>
	/// The animation a live buff asks for, or None.
	/// </summary>
	protected enumAnimation getBuffAnimation()
	{
		// The first buff in the keeper's order that names an animation wins; later ones are
		// ignored.
		if (buffKeeper != null) {
			BtBuff[] buffs = buffKeeper.getAllBuffs();
			for (int i = 0; i < buffs.Length; i++) {
				if (buffs[i].data.animation != enumAnimation.None) {
					return buffs[i].data.animation;
				}
			}
		}
		return enumAnimation.None;
	}

	protected void sendAnimationType(AttackerAnimationState animationState)
	{
		if (aminationC == null) {
			return;
		}
		// Every state plays with this buff animation variant, or None when no buff asks for one.
		enumAnimation type = getBuffAnimation();
		switch (animationState) {
		case AttackerAnimationState.idle:
			aminationC.playIdleAnimation(type);
			break;
		case AttackerAnimationState.walk:
			aminationC.playRunAnimation(type);
			break;
		case AttackerAnimationState.attack:
			aminationC.playAttackAnimation(type);
			break;
		case AttackerAnimationState.dead:
			aminationC.playDeadAnimation(type);
			break;
		case AttackerAnimationState.victory:
			aminationC.playVictoryAnimation(type);
			break;
		case AttackerAnimationState.retreat:
			aminationC.playRetreatAnimation(type);
			break;
		case AttackerAnimationState.skill:
			aminationC.playSkillAnimation(type);
			break;
		}
	}
	#endregion

	#region life
	/// <summary>
	/// Base only zeroes the HP ratio; subclasses override it to enter their dead state.
	/// </summary>
	public virtual void onHPClearn()
	{
		if (hpController != null) {
			hpController.HP = 0;
		}
	}

	/// <summary>
	/// Clears isDying and sets intoDyingState, which keeps healing and buffs working on a unit at
	/// zero HP.
	/// </summary>
	protected virtual void intoDying()
	{
		intoDyingState = true;
		isDying = false;
		if (moveController != null) {
			moveController.moveStop();
		}
	}

	protected virtual void dying()
	{
		if (moveController != null) {
			moveController.moveStop();
		}
	}

	protected virtual void dead()
	{
		attackTarget = null;
		isKnocked = false;
		knockFramesLeft = 0;
		if (moveController != null) {
			moveController.moveStop();
		}
		// Every buff is removed at once so none keeps acting on the dead unit; this needs init to
		// have created the keeper.
		buffKeeper.removeAllBuffsImmediately();
	}

	protected void onActorDead()
	{
		callDelegates(actorDeadDelegate);
	}

	protected void onActorDestroy()
	{
		callDelegates(actorDestroyDelegate);
		// Unregistering comes after the delegates, so handlers still see this unit in the
		// environment.
		PVPEnvironment.removeActor(this);
	}

	protected void onHitActor()
	{
		callDelegates(actorHitDelegate);
	}

	private void callDelegates(DelegateList<VoidDelegate> list)
	{
		if (list.Count == 0) {
			return;
		}
		// Iterates over a copy, so a handler may add to or remove from the list while it runs.
		DelegateList<VoidDelegate> temp = new DelegateList<VoidDelegate>(list);
		foreach (VoidDelegate deg in temp) {
			// Skips delegates whose target compares equal to null, which UnityEngine.Object does
			// once destroyed; static delegates, with no Target, are still called.
			if (deg != null && (deg.Target == null || !deg.Target.Equals(null))) {
				deg(this.gameObject);
			}
		}
	}

	/// <summary>
	/// A summoned or launched object of this actor is gone.
	/// </summary>
	public virtual void onSlaveDestroy(GameObject go)
	{
		// Clears the attack controller's target only when it is the transform of the object that
		// is gone.
		if (attackController != null && attackController.distGameObject != null && go != null && attackController.distGameObject == go.transform) {
			attackController.distGameObject = null;
		}
	}
	#endregion

	#region buff events
	/// <summary>
	/// The floating text kind for a hit on this actor: ability hits are those a buff sent.
	/// </summary>
	protected CreatHitFloatTextController.FloatTextType getFloatTextType(BtEvent eventCache)
	{
		// A hit counts as an ability when a buff sent the event; actor types other than Dino,
		// House and Soldier get NONE.
		bool isAbility = eventCache != null && eventCache.fromBuff != null;
		switch (actorType) {
		case ActorType.Dino:
			return isAbility ? CreatHitFloatTextController.FloatTextType.DINO_HIT_ABILITY : CreatHitFloatTextController.FloatTextType.DINO_HIT_NORMAL;
		case ActorType.House:
			return isAbility ? CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY : CreatHitFloatTextController.FloatTextType.HOUSE_HIT_NORMAL;
		case ActorType.Soldier:
			return isAbility ? CreatHitFloatTextController.FloatTextType.SOLDIER_HIT_ABILITY : CreatHitFloatTextController.FloatTextType.SOLDIER_HIT_NORMAL;
		default:
			return CreatHitFloatTextController.FloatTextType.NONE;
		}
	}

	/// <summary>
	/// Any unknown string, including BtConst.ElementNone, maps to Element.none.
	/// </summary>
	protected static Element toElement(string element)
	{
		switch (element) {
		case BtConst.ElementFire:
			return Element.fire;
		case BtConst.ElementWater:
			return Element.water;
		case BtConst.ElementWood:
			return Element.wood;
		default:
			return Element.none;
		}
	}

	/// <summary>
	/// Shows the hit over this actor (the amount lost, or a heal as a negative amount: the float
	/// texts take a positive amount for a hit) and what defended the hit.
	/// </summary>
	protected void showHitText(BtEvent eventCache, float hit)
	{
		CreatHitFloatTextController floatText = GetComponentInChildren<CreatHitFloatTextController>();
		if (floatText == null) {
			return;
		}
		// The amount is truncated toward zero: a heal of 12.7 shows as -12, a hit of 0.4 as 0.
		FloatTextInfo info = new FloatTextInfo((int)hit, (int)getMaxHP(), getFloatTextType(eventCache));
		// Element colouring and defence texts only show for positive hits that came with an event;
		// heals and event-less hits take the plain text. Resist is checked first, so Reduce shows
		// only when Resist did not apply.
		if (eventCache != null && hit > 0) {
			floatText.showFloatText(info, toElement(eventCache.damageAtkElement), eventCache.damageElementRelation);
			if (eventCache.getAbilityEffectInfo(enumAbility.Resist) != null) {
				floatText.showDefenseText(CreatHitFloatTextController.DefenseTextType.Resist, transform.position.x);
			} else if (eventCache.getAbilityEffectInfo(enumAbility.Shield) != null) {
				floatText.showDefenseText(CreatHitFloatTextController.DefenseTextType.Reduce, transform.position.x);
			}
		} else {
			floatText.showFloatText(info);
		}
	}

	public virtual void onDamaged(BtEvent eventCache, float damage)
	{
		// Zero or negative damage changes nothing and fires no hit delegates.
		if (hpController == null || damage <= 0) {
			return;
		}
		// Order: HP drops, the text shows, hit delegates and IHitTarget components run, and only
		// then is a zero HP handled. So handlers still see the unit before its death.
		hpController.damage(damage);
		showHitText(eventCache, damage);
		onHitActor();
		IHitTarget[] hitTargets = GetComponents<IHitTarget>();
		for (int i = 0; i < hitTargets.Length; i++) {
			hitTargets[i].onHit((int)damage, CreatHitFloatTextController.FloatTextType.DEFAULT);
		}
		if (hpController.HP <= 0) {
			onHPClearn();
		}
	}

	public virtual void onHealed(BtEvent eventCache, float heal)
	{
		// Reads as heal <= 0 or (HP at zero and not dying): a unit at zero HP can only be healed
		// once intoDying has run.
		if (hpController == null || heal <= 0 || hpController.HP <= 0 && !intoDyingState) {
			return;
		}
		hpController.heal(heal);
		showHitText(eventCache, -heal);
	}

	/// <summary>
	/// Pushed back (against the facing) by distance over time seconds.
	/// </summary>
	public virtual void onKnocked(BtEvent eventCache, float distance, float time)
	{
		// At least one frame. Example: time 0.5 at 30 game frames a second gives 15 frames, and
		// distance 3 gives a step of 0.2.
		int frames = Mathf.Max(1, (int)(time * PVPGameManager.gameFrame));
		float facing = transform.localScale.x >= 0 ? 1f : -1f;
		// The step points against the facing taken from localScale.x: a unit with a positive scale
		// is pushed toward negative x.
		knockStepX = -facing * distance / frames;
		knockFramesLeft = frames;
		isKnocked = true;
		if (aminationC != null) {
			aminationC.playKnockedAnimation(true);
		}
	}

	/// <summary>
	/// Coins were robbed from this unit; they count for the raider.
	/// </summary>
	public virtual void onRobbed(BtEvent eventCache, float amount)
	{
		// The amount is truncated to whole coins and counted only while a game manager exists.
		if (PVPGameManager.getRuntime() != null) {
			PVPGameManager.getRuntime().addRobbedCoin((int)amount);
		}
	}

	/// <summary>
	/// A Create order places the prefab named by its arg01 at this unit.
	/// </summary>
	public virtual void onCreateOrder(BtEvent eventCache)
	{
		// arg01 names a Resources path; an empty path does nothing, and the prefab is placed
		// unparented at this unit's position with no rotation.
		string path = BtConst.ToString(eventCache.order.arg01);
		if (string.IsNullOrEmpty(path)) {
			return;
		}
		Transform prefab = Resources.Load<Transform>(path);
		if (prefab != null) {
			GameObject.Instantiate(prefab, transform.position, Quaternion.identity);
		} else {
			Debug.Log("Create order: no resource " + path);
		}
	}

	protected void makeEffect(string effectName)
	{
		// Every EffectMaker found under this unit at init is given the name; an empty name does
		// nothing.
		if (string.IsNullOrEmpty(effectName) || actorEffectMakers == null) {
			return;
		}
		for (int i = 0; i < actorEffectMakers.Length; i++) {
			if (actorEffectMakers[i] != null) {
				actorEffectMakers[i].effectMakeWithName(effectName);
			}
		}
	}

	public virtual void onBuffAdded(BtBuff buff)
	{
		// The base curseAnimationString is empty, so Curse effects play only for subclasses that
		// override it.
		if (buff.hasAdaptCategory("Curse")) {
			makeEffect(curseAnimationString);
		}
	}

	public virtual void onBuffUpdate(BtBuff buff)
	{
		// Each update of a buff with Stunned sets the move speed percentage to 0 again.
		if (buff.hasAbility(enumAbility.Stunned) && moveController != null) {
			moveController.setMoveSpeedPercentage(0);
		}
	}

	public virtual void onBuffRemoved(BtBuff buff)
	{
		// The base destroyArmourString is empty, so only overriding subclasses show an effect when
		// a shield ends.
		if (buff.hasAbility(enumAbility.Shield)) {
			makeEffect(destroyArmourString);
		}
	}

	public virtual bool isBuffActivatable()
	{
		// True without an HP controller, while HP is above zero, or once dying has started.
		return hpController == null || hpController.HP > 0 || intoDyingState;
	}

	public virtual void onBuffCast(BtBuff rootBuff, enumCastType castType, BtBuff castBuff, BtBuffKeeper castKeeper, enumCastEffect castEffect, enumTarget castTarget, BtEvent.ISender[] currentTargets)
	{
		// Casts that end a buff's duration show nothing; other casts play an effect named after
		// the cast effect and its dino soul text.
		if (castEffect != enumCastEffect.None && castType != enumCastType.DurationEnd) {
			makeEffect(castEffect.ToString());
			CreatHitFloatTextController floatText = GetComponentInChildren<CreatHitFloatTextController>();
			if (floatText != null) {
				floatText.showDinoSoulActiveText(castEffect, transform.position.x);
			}
		}
	}

	public string getPrimaryElement()
	{
		return element;
	}
	#endregion

	#region spine
	public virtual void onSpineEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		// The Spine event's text is used as the effect name for every effect maker.
		makeEffect(e.ToString());
	}

	public virtual void onSpineEndEvent(Spine.AnimationState state, int trackIndex)
	{
		// Resets the victory animation once the finished state's text contains victory.
		if (aminationC != null && state.ToString().Contains("victory")) {
			aminationC.resetVictoryAnimation();
		}
	}

	public virtual void onSpineStartEvent(Spine.AnimationState state, int trackIndex)
	{
		if (aminationC != null) {
			// Each animation start reapplies the buffed animation speed, so ChangeAtkSpeed takes
			// effect on the next animation.
			aminationC.setAnimationSpeed(getAnimationSpeedRate(animationSpeed));
		}
	}
	#endregion

	public override string ToString()
	{
		// Returns the GameObject name.
		return name;
	}
}
