/*
 * Logs the owner's current HP and the damage of each hit, reading HP from the attached
 * HPController.
 */
using UnityEngine;

public class HPPrinter : MonoBehaviour, IHitTarget {

	//This is for you to print the target's HP

	private HPController hpController;

	void Start () {
		hpController = this.gameObject.GetComponent<HPController>();
	}
	
	void Update () {
	
	}

	public void onHit(int _damge , CreatHitFloatTextController.FloatTextType type)
	{
		if(hpController == null)return;
		float maxHP = hpController.MaxHP;
		// HP is multiplied by MaxHP, so it is read as a ratio.
		float currentHP = maxHP * hpController.HP;
		Debug.Log( this.gameObject.name + " HP : "+currentHP );
		Debug.Log( "Hit " + this.gameObject.name + " : "+_damge );
	}
}
