/*
 * Base component for attack patterns. Each subclass decides which transforms to target and when to
 * trigger an attack. An attack is sent to a launcher controller and a skill actor found on the
 * same object, and the pattern removes itself afterwards unless told to keep running.
 */
using UnityEngine;
using System.Collections.Generic;



public class AttackPattern : MonoBehaviour 
{
	
	
	#region Mono
	public  bool keepAttackPattern = false ;//技能開始之後是否一直抓取pattern
	public bool setDamageOneTime =true; 
	public bool unaffectedAttackTimes = false; //打的時候是否受中斷次數影響 例如 斬馬刀 聖魂炎灼當中的攻速切換
	public int attackTimes = 1;
	public Transform abilityTransform;
	public float attackTime = 0;
	public CreatHitFloatTextController.FloatTextType floatTextType = CreatHitFloatTextController.FloatTextType.DAMAGE ;
	public BuffStaticInfoObject.Order buffEventOrder = BuffStaticInfoObject.Order.OnAttack;

	protected bool setDamage = false;
	protected bool getSender = false;
	protected AttackController_Launcher launcher ;
	protected DinoSkillActor skillActor;
	
	
	/// <summary>
	/// Looks up the sibling components only once. The getSender flag keeps later calls from
	/// repeating the lookups.
	/// </summary>
	protected void setSender(){
		if (getSender == false) {
			launcher = base.gameObject.GetComponent<AttackController_Launcher> ();
			skillActor = base.gameObject.GetComponent<DinoSkillActor> ();
			getSender = true;
		}
	}

	/// <summary>
	/// The launcher attack and the highlight run only for a non-null object. The pattern component
	/// is still destroyed, even when the object is null, unless keepAttackPattern is set.
	/// </summary>
	protected void sendAttackMessage(GameObject go){
		setSender();
		if (go != null) {
			if (launcher != null) {
				launcher.onAttackerToAttack();
			}
			if (skillActor != null) {
				skillActor.hightLightSet(go.transform);
			}
		}

		if (!keepAttackPattern) {
			Destroy(this);
		}
	}
	#endregion
	
	#region PublicFunction
	public virtual void onPatternAttack()
	{
		// Counts down the remaining attacks unless unaffectedAttackTimes is set. Subclasses check
		// the count after this call.
		if (!unaffectedAttackTimes) {
			attackTimes--;
		}
	}

	/// <summary>
	/// The base pattern targets nothing. Subclasses override this to return their targets.
	/// </summary>
	public virtual List<Transform>getAttackActorTransform(IBattleActor getTargetActor = null){
		return new List<Transform>();
	}

	public virtual void setArrackDamageTime( float time ){
		attackTime = time;
	}
	public void setFloatTextType( CreatHitFloatTextController.FloatTextType type ){
		floatTextType = type;
	}
	#endregion
	
	#region PublicFunction
	public virtual void onAttack(Transform _attackTarget)
	{
	}
	public virtual void onAttackList(List<Transform>  _attackTargetList)
	{
	}
	#endregion
	
}
