/*
 * Soldier actor driven as a state machine. onGamePlayUpDate dispatches on AttackerState each tick,
 * and the action state splits into walking to a fixed offset beside the target and attacking once
 * there. Spine attack events fire the actual hit through attackController. Animation end events
 * drive the bomb retreat, the fade after death and hiding after retreat. Losing HP runs intoDying,
 * then dying, then either dead or back to action. Retreat spawns a retreat effect whose callback
 * notifies listeners and destroys the soldier.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Soldier : PVPActor ,IHitTarget {
	public enum AttackerState{
		action,
		idle,
		intoDying,
		dying,
		dead,
		deadRetreat,
		victory,
		fail,
		retreat,
		boomerRetreat,
		pause
	}
	public enum ActionState{
		walk,
		attack
	}

	public enum SoldierState{
		melee,
		launcher
	}

	/// <summary>
	/// Selects the walk offset formula: melee soldiers stand closer to the target than launchers.
	/// </summary>
	public SoldierState _soldier = SoldierState.launcher;
	public DelegateList<VoidDelegate> soldierRetreatStartDelegate = new DelegateList<VoidDelegate>();//兵逃跑開始時的delegate
	public DelegateList<VoidDelegate> activeSoldierRemoveDelegate = new DelegateList<VoidDelegate>();//兵死亡或逃跑時的delegate
	public enumTarget soldierTypeID;
	public int soldierID;
	public GameObject creatPoint;
	public VoidDelegate soldierRetreatOverDelegate;//兵撤退結束時的delegate
	public VoidDelegate removePlayerSummonSoldierDelegate;
	public AttackerState state = AttackerState.idle;
	public ActionState actionState;
	public DamageType _abnormalState = DamageType.NORMAL;
	public List<AttackPattern> attackPatternList = new List<AttackPattern> ();
	/// <summary>
	/// Read as a percentage: walkOffset divides it by 100 to scale the offset.
	/// </summary>
	public int offSetSeed;
	public SoldierHPIcon soldierHPIcon;

	/// <summary>
	/// Computed lazily by setAttackTarget while its x is still 0.
	/// </summary>
	private Vector3 _offset ;

	/// <summary>
	/// Victory walk state: whether a spot is chosen, how many spots have been picked (capped at 3),
	/// and the chosen x position.
	/// </summary>
	private bool victoryPostionSet;
	private int victoryPostionSetTime;
	private float victoryPostionX;
	public Transform summon;
	private Soldier _soulLinkMaster;
	private Transform retreatTransform;
	/// <summary>
	/// 0 means the ghost fire position has not been captured yet. dead() fills it in once.
	/// </summary>
	public float ghostFirePostion  =0;
	[NonSerialized]
	public List<IBattleOrder> attackSkillOrder = new List<IBattleOrder> ();//對放攻擊時的技能順序
	[NonSerialized]
	public List<IBattleBuff> attackSkillBuff = new List<IBattleBuff> ();//對攻擊時的技能buff
	public SoldierState soldier {
		get{ return _soldier;}
	}

	public Soldier soulLinkMaster {
		get { 
			try{
				return _soulLinkMaster ;
			}catch{
				return null ;
			}
		}
		set {
			_soulLinkMaster = value ;
		}
	}
	private EffectMaker[] effectMakers;
	/// <summary>
	/// Guards the one-time work in dead(). The next flag guards the one-time callbacks of both
	/// retreat kinds.
	/// </summary>
	private bool deaded;
	private bool retreated;
	/// <summary>
	/// Set when a bomb soldier fires, so that the end of its attack animation starts the bomb
	/// retreat.
	/// </summary>
	private bool isBoomerAttack;
	private SharkSoldierKnife knife;


	private FireManMaskAnimation armorMask;
	public ProtectingMaskAnimation protectingMask;
	protected override string curseAnimationString {
		get { return "Ability_013_B_Effect";}
	}

	protected override string destroyArmourString {
		get { return "Ability_122_B_Effect_2";}
	}

	/// <summary>
	/// Collects every AttackPattern on this object and the effect makers, knife and armor mask
	/// among its children. It also caches the camera control, which victory() needs later.
	/// </summary>
	public override void init (ActorType type){
		base.init (type);
		attackPatternList.AddRange( base.GetComponents<AttackPattern>() );
		effectMakers = GetComponentsInChildren<EffectMaker> ();
		knife = GetComponentInChildren<SharkSoldierKnife> ();
		armorMask = GetComponentInChildren<FireManMaskAnimation> ();
		cameraControl = PVPGameManager.getRuntime ().cameraCtrl;
	}
	
	// Update is called once per frame
	void Update () {
		// Once gameplay has started, this Update runs the logic tick itself only for the victory,
		// fail and dead states.
		if (PVPGameManager.getRuntime().gameStep>=PVPGameManager.PVPGameStep.GamePlay) {
			if ((state == AttackerState.victory)|| state ==AttackerState.fail || state ==AttackerState.dead) {
				onGamePlayUpDate ((int)(1.0f / PVPGameManager.gameFrame));
			}
		}
		// The fade after death is driven here every frame. The Spine animation is advanced by hand
		// because the logic tick does not handle this state.
		if (state == AttackerState.deadRetreat) {
			if (sAnim != null) {
				sAnim.Update ( 1.0f / PVPGameManager.gameFrame );
			}
			deadRetreat ();
		}
		// Mirrors the current HP into the health icon every frame while the icon exists.
		if (soldierHPIcon != null) {
			soldierHPIcon.soldierHp = this.hpController.HP;
		}
	}

	public override void onGamePlayUpDate (int frame) {  
		// Buffs advance one step per tick, and only during the GamePlay step.
		if (PVPGameManager.getRuntime().gameStep == PVPGameManager.PVPGameStep.GamePlay) {
			this.buffKeeper.updateKeeper (1);
		}


		// The deadRetreat and pause states have no case here and do nothing in this switch.
		switch (state) {
		case AttackerState.idle:
			idle ();
			break;
		case AttackerState.action:
			actionStatrSwitch ();
			break;
		case AttackerState.intoDying:
			intoDying ();
			break;
		case AttackerState.dying: 
			dying ();
			break;
		case AttackerState.dead:
			dead ();
			break;
		case AttackerState.victory:
			victory ();
			break;
		case AttackerState.retreat:
			retreat ();
			break;
		case AttackerState.boomerRetreat:
			boomerRetreat();
			break;
		case AttackerState.fail : 
			setFail ();
			break;
		}
		if(knife != null){
			knife.onGamePlayUpDate ();
		}
		if (aminationC != null) {
			// Walking scales animation speed like movement, so the walk animation matches the
			// ground speed. Every other state uses the attack animation rate.
			if(state == AttackerState.action && actionState == ActionState.walk ){
				aminationC.setAnimationSpeed( getMoveSpeedRate( animationSpeed ) );
			}else{
				aminationC.setAnimationSpeed( getAnimationSpeedRate( animationSpeed ) );
			}
		}
		if (moveController != null) {
			// Movement speed is refreshed only in these states. A stunned soldier gets a speed of
			// 0.
			if(state == AttackerState.idle|| state == AttackerState.action|| state==AttackerState.victory || state == AttackerState.intoDying){
				float getMoveSpeed = isStunned ? 0:  moveSpeed;
				moveController.setMoveSpeedPercentage(getMoveSpeedRate(getMoveSpeed) );
			}
		}
		base.onGamePlayUpDate (frame);
	}

	void OnDestroy () {
		onActorDestroy ();
		if(soldierHPIcon!=null ||soldierHPIcon){
			GameObject.Destroy(soldierHPIcon.gameObject);
			soldierHPIcon = null;
		}
	}
	/// <summary>
	/// The bomber attack controller subscribes this to its spawned effect. Whatever object is
	/// passed, it destroys this soldier.
	/// </summary>
	public override void onSlaveDestroy(GameObject go){
		GameObject.Destroy (this.gameObject);
	}

	public void onHit(int _damge,CreatHitFloatTextController.FloatTextType type){
		onHitActor ();
	}
	public override bool isBuffActivatable ()
	{
		// The dying, deadRetreat and boomerRetreat states still accept buffs.
		if (state == AttackerState.dead || state==AttackerState.victory || state==AttackerState.fail || state==AttackerState.retreat) {
			return false;
		}
		return true;
	}
	public override void onDamaged (BtEvent eventCache, float damage)
	{
		base.onDamaged (eventCache, damage);
		BtEvent.AbilityEffectInfo info = null;
		// For an armor soldier, a resist whose buffs include the heavy-armor shield key plays the
		// mask hit effect and returns early. That skips the shield display below. Without a mask,
		// the code falls through to the shield check.
		if (soldierTypeID == enumTarget.Armor) {
			info = eventCache.getAbilityEffectInfo (enumAbility.Resist);
			if (info != null) { 
				List<BtBuff> bufflist = new List<BtBuff> (info.buffs); 
				BtBuff bfbuff = bufflist.Find(x => x.key.Contains ("重甲兵"));
				if (bfbuff != null) {//判斷是否是重甲兵的護盾
					if (armorMask != null) {
						armorMask.effectMakeWithName ("fire_hitten");
						return;
					} 
				} 
			} 
		}

		info= eventCache.getAbilityEffectInfo (enumAbility.Shield );
		if (info != null) {
			if( protectingMask != null){
				protectingMask.protectingMaskShow();
			}
		}
	}
	public override void onKnocked (BtEvent eventCache, float distance, float time)
	{
		// During the bomb retreat, knockback applies only when not in the attack action. In any
		// other state, it applies everywhere except the normal retreat.
		if (state == AttackerState.boomerRetreat) {
			if (actionState != ActionState.attack || state == AttackerState.idle) {
				base.onKnocked (eventCache, distance, time);
			}
		} else if (state != AttackerState.retreat) {
			base.onKnocked (eventCache, distance, time);
		}
	}



	private void actionStatrSwitch(){
		switch (actionState) {
		case ActionState.walk:
			walk ();
			break;
		case ActionState.attack:
			attack ();
			break;
		}
	}
	/// <summary>
	/// Runs at most once: it is ignored during the bomb retreat or when a retreat effect already
	/// exists. The effect later calls retreatDelegate, which destroys the soldier.
	/// </summary>
	public void setRetreat(){
		if (state == AttackerState.boomerRetreat ) {
			return;
		}
		if(retreatTransform != null){
			return ;
		}
		state = AttackerState.retreat;
		isKnocked = false;
		Transform prefab = Resources.Load<Transform> ("Soldier/retreat");
		retreatTransform = GameObject.Instantiate( prefab  ,base.transform.position,Quaternion.identity );
	
		retreatTransform.GetComponent<RetreatEffectController>().init( base.transform,new VoidDelegate( retreatDelegate ));
	}
	public void setVictory () {
		state = AttackerState.victory;
		this.victory ();
	}
	/// <summary>
	/// The fail tick calls this again every update. dead() is guarded by deaded, so only its
	/// ghost-fire lookup repeats.
	/// </summary>
	public void setFail () {
		state = AttackerState.fail;
		this.dead ();
	}

	public  override void onSpineEvent (Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		// A hit needs both the animation name and the event name to contain "attack". The target
		// must also be a house that is not dead, with this soldier exactly in position.
		if (state.ToString ().Contains ("attack") && e.ToString ().Contains ("attack")) {
			if (attackTarget == null) {
				return;
			}
			if( (attackTarget as PVPHouse).state == PVPHouse.DefenserState.dead || !checkInTargetPosition ()){
				return;
			}
			//判斷是否是有多進攻時間點得動畫 例如燒傷燒10秒 logic一秒生效
			Spine.Animation animation = getAnimation(state.ToString());
			// The attack rate spreads the event value over the real duration. For example, a
			// duration of 1.5 rounds up to 2, and an event value of 1 gives 1/2*1.5 = 0.75. Bomb
			// soldiers keep their current rate.
			int animationDurationCeiling = (int)Math.Ceiling(animation.duration);
			atkAnimationRate = (soldierTypeID == enumTarget.Bomb) ? atkAnimationRate: e.Float/animationDurationCeiling*animation.duration;
			attackController.setActor (this);
			// The controller receives fresh copies of the skill buffs and orders, because it
			// clears its lists after attacking. Copies keep this soldier's own lists intact.
			attackController.buffList = new List<IBattleBuff> ();
			attackController.buffList.AddRange (attackSkillBuff);
			attackController.passOrderList = new List<IBattleOrder> (attackSkillOrder);
			attackController.distGameObject = attackTarget.transform;
			attackController.onAttackerToAttack ();

			// A bomb soldier switches to the bomb retreat right after firing. For a shark soldier,
			// the knife hit level is the number of buffs found under the shark key.
			if(soldierTypeID ==enumTarget.Bomb){
				this.state = AttackerState.boomerRetreat;
				isBoomerAttack = true;
			}else if(soldierTypeID ==enumTarget.Shark){
				BtBuff[] bfs = buffKeeper.getBuffs("鯊魚兵2");
				if( knife !=null){
					knife.hitLevel = bfs.Length;
					knife.onHit();
				}
			}
		} 
		// Every Spine event, attack or not, is forwarded by name to all effect makers.
		if (effectMakers != null) {
			for (int i = 0; i < effectMakers.Length; i++) {
				effectMakers [i].effectMakeWithName (e.ToString ());
			}
		}
	}



	public override void onSpineEndEvent (Spine.AnimationState state, int trackIndex){ 
		// When a bomb soldier's attack animation ends after it has fired, a retreat effect is
		// spawned whose callback only hides the soldier. This is skipped if a normal retreat has
		// already begun.
		if (soldierTypeID == enumTarget.Bomb) {
			if (state.ToString ().Contains ("attack")) { 
				if (isBoomerAttack) {
					if (this.state != AttackerState.retreat) {
						this.state = AttackerState.boomerRetreat;
						Transform prefab = Resources.Load<Transform> ("Soldier/retreat");
						retreatTransform = GameObject.Instantiate (prefab, base.transform.position, Quaternion.identity);
						retreatTransform.GetComponent<RetreatEffectController> ().init (base.transform, new VoidDelegate (boomerReteatDelegate));
					}
				}
			}
		}
			

		if (state.ToString ().Contains ("retreat")) {
			this.gameObject.SetActive (false);
		}
		// The end of the death animation starts the fade in deadRetreat and asks child components
		// to make the ghost fire effect.
		if (state.ToString ().Contains ("dead")) {
			this.state = AttackerState.deadRetreat ;
			BroadcastMessage ("ghostFireEffectMake",this.gameObject,SendMessageOptions.DontRequireReceiver);
		}
		// Clearing the flag after an idle animation in victory makes victory() pick a new spot, up
		// to three picks in total.
		if (this.state == AttackerState.victory && state.ToString ().Contains ("idle")) {
			victoryPostionSet = false;
		}

	}

	public override void onSpineStartEvent (Spine.AnimationState state, int trackIndex){
	}

	/// <summary>
	/// Linear search by exact name. Returns null when no animation matches.
	/// </summary>
	private Spine.Animation getAnimation (string animationName) {
		Spine.ExposedList<Spine.Animation> animationList = sAnim.skeleton.Data.Animations;
		foreach (Spine.Animation animation in animationList) {
			if (animation.Name == animationName) {
				return animation;
			}
		}
		return null;
	}

	/// <summary>
	/// Zero HP starts the dying sequence unless the soldier is already in it or is fading out.
	/// </summary>
	public override void onHPClearn()
	{
		base.onHPClearn ();
		if (state == AttackerState.deadRetreat) {
			return;
		}
		if (state != AttackerState.intoDying && state != AttackerState.dead && state != AttackerState.dying) {
			state = AttackerState.intoDying;
		}
	}


	/// <summary>
	/// Falls back to walking whenever the soldier is no longer exactly at its attack spot.
	/// </summary>
	private void attack () {
		if (!checkInTargetPosition ()) {
			actionState = ActionState.walk;
		} else {
			if(state == AttackerState.boomerRetreat){
				aminationC.playAttackAnimation (enumAnimation.None);
			}else{
				sendAnimationType (AttackerAnimationState.attack);
			}
		}
	}
	/// <summary>
	/// Walks toward the target position plus the offset. It switches to attacking only when the x
	/// positions match exactly.
	/// </summary>
	private void walk () {
		if (attackTarget == null) {
			return;
		}
		if (checkInTargetPosition ()) {
			actionState = ActionState.attack;
			SendMessage ("moveStop", SendMessageOptions.DontRequireReceiver);
		} else {
			Vector3 walkTarget = attackTarget.transform.position + _offset;
			SendMessage ("moveToPostion", walkTarget, SendMessageOptions.DontRequireReceiver);
			sendAnimationType (AttackerAnimationState.walk);
		}
	}
	private void idle () {
		sendAnimationType (AttackerAnimationState.idle);
	}

	protected override void intoDying ()
	{
		base.intoDying ();
		state = AttackerState.dying;
	}

	/// <summary>
	/// The first tick only sets isDying. The next tick decides: with HP 0 the soldier removes its
	/// health icon and becomes dead. Otherwise it returns to action with the dying flags reset.
	/// </summary>
	protected override void dying ()
	{
		base.dying ();
		if (!isDying) {
			isDying = true;
		} else {
			if (state != AttackerState.dead) {
				if (hpController.HP == 0) {

					if(soldierHPIcon!=null ||soldierHPIcon){
						GameObject.Destroy(soldierHPIcon.gameObject);
						soldierHPIcon = null;
					}
					state = AttackerState.dead;
				} else {
					state = AttackerState.action;
					intoDyingState = false;
					isDying = false;
				}
			}
		}
	}
	/// <summary>
	/// Death animation, the death callback and a score of 1 toward the soldier challenge all happen
	/// once. The ghost fire x is read from the GhostFireMaker child while it is still 0.
	/// </summary>
	protected override void dead () {
		if (!deaded) {
			base.dead ();
			sendAnimationType (AttackerAnimationState.dead);
			onActorDead();
			PVPGameManager.getRuntime().upDaterScoreTarget(PVEScorerController.ChallengeType.SoldierChallenge,1);
			deaded = true;
		}
		if (ghostFirePostion == 0) {
			ghostFirePostion = transform.Find ("GhostFireMaker").position.x; 	
		}
	}
	CameraControl cameraControl;
	void victory () {
		// The first spot is picked between creatPoint x-2 and x+3, and later spots within 4 of the
		// camera x. The soldier walks, facing right when the spot is at or right of it and left
		// otherwise, until its x equals the spot exactly. Then it plays the victory animation.
		if (!victoryPostionSet && victoryPostionSetTime < 3) {
			if (victoryPostionSetTime == 0) {
				victoryPostionX = UnityEngine.Random.Range (creatPoint.transform.position.x - 2, creatPoint.transform.position.x + 3);
			} else {
				victoryPostionX = UnityEngine.Random.Range (cameraControl.transform.position.x - 4, cameraControl.transform.position.x + 4);
			}
			victoryPostionSet = true;
			victoryPostionSetTime++;
		} else {
			if (base.transform.position.x == victoryPostionX) {
				sendAnimationType (AttackerAnimationState.victory);
				base.transform.localScale = new Vector3(1,1,1);
			} else {
				if (base.transform.position.x <= victoryPostionX) {
					base.transform.localScale = new Vector3(1,1,1);
				} else {
					base.transform.localScale = new Vector3(-1,1,1);
				}
				sendAnimationType (AttackerAnimationState.walk);
				moveController.moveToPostion (new Vector3 (victoryPostionX, base.transform.position.y, base.transform.position.z));
			}
		}
		// Buffs are removed on every victory tick, not just once.
		this.buffKeeper.removeAllBuffsImmediately();
	}
	private void deadRetreat () {

		// Alpha drops by 0.01 per frame and is clamped at 0. The object is destroyed on the first
		// frame that finds alpha at 0, so starting from 1 takes roughly 100 frames.
		if (sAnim.skeleton.A != 0.0f) {
			sAnim.skeleton.A -= 0.01f;
			if (sAnim.skeleton.A <= 0.0f) {
				sAnim.skeleton.A = 0.0f;
			}
		} else {
			GameObject.Destroy (this.gameObject);
		}
	}

	private void retreat () {
		sendAnimationType (AttackerAnimationState.retreat);
		// Callbacks fire once. They run over a copy so handlers can unsubscribe during the loop.
		// Handlers whose target compares equal to null, as destroyed Unity objects do, are
		// skipped.
		if(!retreated){
			retreated = true;
			DelegateList<VoidDelegate> tempDelegates;
			if( soldierRetreatStartDelegate.Count!=0){
				tempDelegates = new DelegateList<VoidDelegate>( soldierRetreatStartDelegate );
				foreach( VoidDelegate deg  in tempDelegates){
					if (deg != null && !deg.Target.Equals (null)) {
						deg( this.gameObject);
					}
				}
				tempDelegates = null;
			}

			if (activeSoldierRemoveDelegate.Count != 0) {
				tempDelegates = new DelegateList<VoidDelegate> (activeSoldierRemoveDelegate);
				foreach (VoidDelegate deg  in tempDelegates) {
					if (deg != null && !deg.Target.Equals (null)) {
						deg (this.gameObject);
					}
				}
				tempDelegates = null;
			}
			if(soldierHPIcon!=null ||soldierHPIcon){
				GameObject.Destroy(soldierHPIcon.gameObject);
				soldierHPIcon = null;
			}
		}
	}

	/// <summary>
	/// Called by the retreat effect when it finishes. It notifies the retreat-over listener, then
	/// destroys the soldier.
	/// </summary>
	public void retreatDelegate (GameObject go)
	{
		if ( soldierRetreatOverDelegate != null  && !soldierRetreatOverDelegate.Target.Equals (null)) {
			soldierRetreatOverDelegate (this.gameObject);
		}

		GameObject.Destroy (this.gameObject);
	}

	/// <summary>
	/// Same as retreat(), except that the summon-removal callback replaces the active-soldier
	/// removal list.
	/// </summary>
	private void boomerRetreat () {
		sendAnimationType (AttackerAnimationState.retreat);
		if(!retreated){
			retreated = true;
			if( soldierRetreatStartDelegate.Count!=0){
				DelegateList<VoidDelegate> tempDelegates = new  DelegateList<VoidDelegate>( soldierRetreatStartDelegate);
				foreach( VoidDelegate deg  in tempDelegates){
					if (deg != null && !deg.Target.Equals (null)) {
						deg( this.gameObject);
					}
				}
				tempDelegates =null;
			}
			if (removePlayerSummonSoldierDelegate != null && !removePlayerSummonSoldierDelegate.Target.Equals (null)) {
				removePlayerSummonSoldierDelegate (this.gameObject);
			}
			if(soldierHPIcon!=null ||soldierHPIcon){
				GameObject.Destroy(soldierHPIcon.gameObject);
				soldierHPIcon = null;
			}
		}
	}

	/// <summary>
	/// A bomb soldier is only hidden at the end of its retreat, not destroyed.
	/// </summary>
	public void boomerReteatDelegate (GameObject go)
	{
		this.gameObject.SetActive(false);
	}




	private void paues () {
	}

	/// <summary>
	/// The offset is computed on the first call, and again on later calls only while its x is still
	/// 0. The target is replaced only when it differs.
	/// </summary>
	public void setAttackTarget (PVPActor _target) {
        if (_offset.x == 0)
        {
            _offset = walkOffset();
        }
        if (_target == null) {
			attackTarget = null;
		} else {
			if (attackTarget != _target) {
				attackTarget = _target;
			}
		}
	}
		
    /**
     * @return 士兵與敵人的攻擊距離差距
     * */
    private Vector3 walkOffset ()
    {
        // The offset is always zero or negative, so the soldier stands left of its target. With a
        // seed of 50, a melee soldier gets -0.35 and a launcher -(1.5+0.75) = -2.25.
        float x;
        if (_soldier == SoldierState.melee)
        {
            x = -(0.7f * (offSetSeed / 100.0f));
        }
        else
        {
            x = -(1.5f + 1.5f * (offSetSeed / 100.0f));
        }
        return new Vector3(x, 0, 0);
    }

    private bool checkInTargetPosition () {
		//檢查攻擊的位置
		if (attackTarget == null) {
			return false;
		}
		// The check needs exact equality on x only, so the soldier must land exactly on the spot.
		Vector3 checkPosition = attackTarget.transform.position + _offset;
		if (transform.position.x == checkPosition.x) {
			return true;
		} else {
			return false;
		}
	}
}
