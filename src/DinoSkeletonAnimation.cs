/*
 * Stops the per-frame Spine update so the skeleton advances only when onGamePlayUpDate is called.
 */
using UnityEngine;

public class DinoSkeletonAnimation : SkeletonAnimation {

	public override void Update() {
		//UnUse
	}
	public void onGamePlayUpDate(int time){
		// Each call advances the skeleton by a fixed step of 1.
		this.Update (1f);
	}
}
