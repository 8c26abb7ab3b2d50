/*
 * Base attack component that holds the acting actor, a target transform and pending order and buff
 * lists. Subclasses use those lists when they attack and then call this base to clear them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackController : MonoBehaviour {
	
	public IBattleActor battleActor;

	public List<IBattleOrder> passOrderList = new List<IBattleOrder>();
	public List<IBattleBuff> buffList = new List<IBattleBuff> ();
	public Transform distGameObject;


	///攻擊目標
	public virtual void setDistGameObject(Transform distGO){
		distGameObject = distGO;
	}

	public virtual void setActor(IBattleActor actor){
		battleActor = actor;
	}

	/// <summary>
	/// 攻撃時触发
	/// </summary>
	public virtual void onAttackerToAttack(){
		passOrderList.Clear ();
		buffList.Clear ();
	}
	
}
