/*
 * Sets up the ruin as a house whose click action does nothing, then ticks its Spine skeleton once
 * so it is posed from the first frame.
 */
using UnityEngine;
using SLGFramework;

public class Ruin : UIGeneralHouse {

	// Use this for initialization
	void Start () {
        base.initialize(delegate
        {
            return;
        });
        // skeleton animator do not auto-initialize since 2018/11/21
        base.GetComponent<SkeletonAnimation>().Update(Time.deltaTime);
    }
}
