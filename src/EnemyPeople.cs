/*
 * Drives a village bystander through four states. In Idle it wanders near its spawn point and
 * plays random idle animations. In Scared it jumps, shows a dialog bubble and then lands. In
 * GoHome it walks to the house door, and in Flee it runs to the right of the totem. At either
 * destination it fades out. init must run first: it sets sAnim, the house and totem references,
 * and the start anchor that the idle and scared logic use. Update advances the Spine animation
 * itself and sends movement to a sibling component through moveToPostion and setMoveSpeed
 * messages.
 */
using UnityEngine;
public class EnemyPeople : PVPActor, IAminationController{

	public enum EnemyPeopleState{
		Idle,
		Scared,
		GoHome,
		Flee
	}
	//這裡沒用 All_characterStatus 的命名方式是因為初始化就會被清掉
	public EnemyPeopleState state = EnemyPeopleState.Idle;

	private float idleTime = 0.5f;
	private float jumpHeight = 0.3f;
	private Tower house;
	private Tower totem;
	private Vector3 moveTarget;
	private float timer;
	private float startX;
	private float startY;
	private bool jumpType;
	private Transform eventIssuer;

	/// <summary>
	/// 撥放動畫與開啟 AI
	/// </summary>
	void Update () {
		if(sAnim != null){
			// The animation is stepped here at the game's fixed frame rate, independent of
			// Time.deltaTime.
			this.sAnim.Update(1.0f / PVPGameManager.gameFrame);
		}

		if(state == EnemyPeopleState.Idle){
			// The state is recognised by a substring of the animation state's text, so any
			// animation whose name contains "idle" counts as idle.
			if( sAnim.state.ToString().Contains("idle") ){
				this.timer += Time.deltaTime;
				if(timer > idleTime){
					this.randomIdleTargetPostion();
				}
			}
			if( sAnim.state.ToString().Contains("walk_village_fast") ){
				// Arrival means being within 0.01 on x only. Once there, the bystander picks a new
				// idle action instead of sending further moves.
				if( Mathf.Abs(transform.position.x - this.moveTarget.x) < 0.01f ){
					this.randomIdleAnimation();
				}else{
					SendMessage("moveToPostion", this.moveTarget, SendMessageOptions.DontRequireReceiver);
					SendMessage("setMoveSpeed", 1f);
					
					if( transform.position.x <= this.moveTarget.x ){
						transform.localScale = new Vector3(1, 1, 1);
					}else{
						transform.localScale = new Vector3(-1, 1, 1);
					}
				}
			}
		}
		
		if(state == EnemyPeopleState.GoHome || state == EnemyPeopleState.Flee){
			if( Mathf.Abs(transform.position.x - this.moveTarget.x) < 0.01f ){
				//到達目標後移除 EventIssuer 並開始淡出
				if( this.eventIssuer != null ){
					Destroy( this.eventIssuer.gameObject );
				}
				// Alpha drops by 0.1 per frame, so a fully opaque figure fades out in about 10
				// frames.
				if(sAnim.skeleton.A > 0){
					sAnim.skeleton.A -= 0.1f;
				}else{
					sAnim.skeleton.A = 0f;
				}
				if( !sAnim.state.ToString().Contains("idle") ){
					sAnim.state.SetAnimation( 0, "idle_village", true );
				}	
			}else{
				SendMessage("moveToPostion", this.moveTarget, SendMessageOptions.DontRequireReceiver);
			}

			if( transform.position.x <= this.moveTarget.x ){
				transform.localScale = new Vector3(1, 1, 1);
			}else{
				transform.localScale = new Vector3(-1, 1, 1);
			}
		
			this.timer += Time.deltaTime;
			//如果超過一定時間還在畫面上，移除 EventIssuer
			if(timer>3 && this.eventIssuer != null){
				Destroy( this.eventIssuer.gameObject );
			}
		}
		
		if(state == EnemyPeopleState.Scared){
			if(!jumpType){
				//若整個 sprite 到達 anchor ，觸發逃跑演出
				if(transform.position.y<=startY){
					//房子類型為 1 時， 70% 往家逃
					if(house.type == 1){
						// Random.Range(0, 10) returns 0 to 9, and values 3 to 9 pass. That is 7
						// out of 10, which gives the 70% chance to go home.
						bool goHome = Random.Range(0, 10) > 2;
						if(goHome){
							this.peopleGoHome();
						}else{
							this.peopleFlee();
						}
					}else{
						this.peopleFlee();
					}
				}
			}
				
			if(jumpType){
				//從貼地彈到特定高度
				float jumpTo = transform.position.y + (startY + jumpHeight - transform.position.y)/2;
				transform.position = new Vector3(transform.position.x, jumpTo, transform.position.z);
				if(Mathf.Abs(startY + jumpHeight - transform.position.y)<0.01f){
					jumpType = false;
				}
			}else{
				//往下降
				transform.position += (0.1f*Vector3.down);
				if(transform.position.y<=startY){
					transform.position = new Vector3(transform.position.x, startY, transform.position.z);
				}
			}
		}
	}
	
	public override void onGamePlayUpDate (int frame) {

	}

	/// <summary>
	/// 實作 PVP Actor
	/// </summary>
	/// <param name="_house"> House. </param>
	/// <param name="_totem"> Totem. </param>
	public void init( Tower _house, Tower _totem ){
		base.init (ActorType.EnemyPeople);
		Transform layer = GameObject.Find("MeleeSoldierLayer").transform; 
		house = _house;
		totem = _totem;
		
		sAnim = GetComponent<SkeletonFixedAnimation>();
		sAnim.state.Event	+= new Spine.AnimationState.EventDelegate(onSpineEvent);
		sAnim.state.End		+= new Spine.AnimationState.StartEndDelegate(onSpineEndEvent);
		sAnim.state.Start	+= new Spine.AnimationState.StartEndDelegate(onSpineStartEvent);

		//在身邊隨機出現
		float startOffsetX = Random.Range(0f, 5.1f)-2;
		// The offset lies in [-2, 3.1] around the house. The z is the house's z plus the layer's
		// z.
		transform.position = ((Component)house).transform.position + new Vector3(startOffsetX, 0f, layer.position.z);

		sAnim.state.SetAnimation (0, "idle_village", true);
		// One immediate update applies the idle pose before the first rendered frame.
		sAnim.Update (1.0f / PVPGameManager.gameFrame);

		// This anchor is used for idle wandering targets and as the ground level for the scared
		// jump.
		startY = transform.position.y;
		startX = transform.position.x;
	}

	/// <summary>
	/// The people idle.
	/// </summary>
	public void peopleIdle () {
		state = EnemyPeopleState.Idle;
		this.randomIdleAnimation();
	}

	private void randomIdleTargetPostion () {
		//隨機出現在身邊
		float X = Random.Range(0f, 1f)-0.5f;
		this.moveTarget = new Vector3(startX + X, startY, transform.position.z);
		sAnim.state.SetAnimation (0, "walk_village_fast", true);
	}

	/// <summary>
	/// 人物隨機 idle 動作
	/// </summary>
	private void randomIdleAnimation () {
		//為了讓人彼此交談方向是隨機
		int animType = Random.Range(1,6);
		if(animType<=3){
			transform.localScale = new Vector3(1, 1, 1);
		}else{
			transform.localScale = new Vector3(-1, 1, 1);
		}
		
		string animName = string.Empty;
		
		switch(animType){
		case 1:
			animName = "action_happy_02";
			break;
		case 2:
			animName = "action_happy_05";
			break;
		case 3:
			animName = "action_drink";
			break;
		case 4:
			animName = "action_scratch_ass";
			break;
		default:
			animName = "idle_village";
			break;
		}
		
		sAnim.state.SetAnimation (0, animName, false);
		// The chosen action plays once, then idle plays once, then idle loops.
		sAnim.state.AddAnimation(0, "idle_village", false, 0f);
		sAnim.state.AddAnimation(0, "idle_village", true, 0f);
		// The next wander starts after 1.5 to 2.5 seconds, counted from the timer reset below.
		this.idleTime = 2 + Random.Range(0f, 1f)-0.5f;
		this.timer = 0;
	}

	/// <summary>
	/// 人物驚嚇，四處逃跑，跳上空中 ( Y+0.3 ) 放嘴砲
	/// </summary>
	public void peopleScared () {
		state = EnemyPeopleState.Scared;
		// The extra height adds to the current jumpHeight, so repeated scares raise the jump
		// further each time.
		jumpHeight = this.jumpHeight + Random.Range(0f, 0.1f);
		this.jumpType = true;

		transform.localScale = new Vector3(-1, 1, 1);

		eventIssuer = Object.Instantiate (Resources.Load<Transform> ("UI/DialogBubbles/EventIssuer"), //src
		                                              new Vector3(transform.position.x, transform.position.y + 1.0f, transform.position.z), //pos
		                                              Quaternion.identity); //rotation

		eventIssuer.parent = this.transform;
		// The bubble is parented to the bystander, so it moves and fades with it.
		eventIssuer.localPosition = new Vector3(0, 1, -2);

		sAnim.state.SetAnimation(0, "idle_village", true);
	}

	/// <summary>
	/// 人物往家的方向移動（退至牆內）
	/// </summary>
	private void peopleGoHome () {
		state = EnemyPeopleState.GoHome;
		SendMessage("setMoveSpeed", 2f);

		float goalX = this.house.getDoorPosition().x;
		this.moveTarget = new Vector3(goalX, transform.position.y, transform.position.z);
		sAnim.state.SetAnimation(0, "idle_village", false);
		// A short random delay of 0.01 to 0.03 staggers the escape loops when several bystanders
		// flee together.
		sAnim.state.AddAnimation(0, "escape", true, Random.Range(0.01f, 0.03f));
	}

	/// <summary>
	/// 人物朝圖騰的右邊移動
	/// </summary>
	private void peopleFlee () {
		state = EnemyPeopleState.Flee;
		SendMessage("setMoveSpeed", 3f);

		// The target is 15 units to the right of the totem, and the figure moves at speed 3,
		// faster than the speed 2 used for going home.
		float goalX = ((Component)this.totem).transform.position.x + 15;
		this.moveTarget = new Vector3(goalX, transform.position.y, transform.position.z);
		sAnim.state.SetAnimation(0, "idle_village", false);
		sAnim.state.AddAnimation(0, "escape", true, Random.Range(0.01f, 0.03f));
	}

	public void pause () {}
	public void playStunnedAnimation (bool isStunned) {}
	public void playKnockedAnimation (bool isKnocked) {}
	public void playAttackAnimation (enumAnimation _type) {}
	public void playDeadAnimation (enumAnimation _type) {}
	public void playRunAnimation (enumAnimation _type) {}
	public void playIdleAnimation (enumAnimation _type) {}
	public void playVictoryAnimation (enumAnimation _type) {}
	public void playRestreatAfterDeadAnimation (enumAnimation _type) {}
	public void playRetreatAnimation (enumAnimation _type) {}
	public void playSkillAnimation (enumAnimation _type) {}
	public void setAnimationSpeed (float speed){}
	public void resetVictoryAnimation () {}
	/// <summary>
	/// Cleanup on destroy is delegated to the base actor.
	/// </summary>
	void OnDestroy(){this.onActorDestroy();}
}
