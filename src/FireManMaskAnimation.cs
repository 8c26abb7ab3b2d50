/*
 * Plays a fixed Spine hit animation once, only when the event name is fire_hitten.
 */
using UnityEngine;

public class FireManMaskAnimation : MonoBehaviour {


	public SkeletonAnimation sAnim;

	void Start () {
	

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void effectMakeWithName(string animationName){
		if(animationName == "fire_hitten"){
			sAnim.state.SetAnimation (0, "15_fire_hitten", false);
		}
	}
}
