/*
 * Rotates a flag each frame according to an externally set step. Step 1 gives a small random
 * wobble. Step 2 gives an accumulating swing while the flag's y tracks a target's world y. Any
 * other step value leaves it untouched.
 */
using UnityEngine;

public class FlagCollapseEffect : MonoBehaviour {

	private int effectStep;
	/// <summary>
	/// The angle.
	/// </summary>
	private float flagRotation;
	private float statAngle;
	/// <summary>
	/// The follow target.
	/// </summary>
	private Transform flowTarget;
	private bool collapseDirection = true;
	

	public void setFlowTarget (Transform flowTarget) {
		this.flowTarget = flowTarget;
	}

	public void flagCollapseEffectType (int type) {
		effectStep = type;
	}

	public void setCollapseDirection(bool direction){
		collapseDirection = direction;
	}


	void Update () {
		
		if (effectStep == 1) {
			int indexRoatetion = Random.Range (0, 2);
			// When indexRoatetion is 0 the angle below becomes 0. When it is 1 the result is
			// roughly sin(statAngle degrees) in degrees. For example, statAngle 280 gives about
			// -0.98, so the wobble stays within about one degree.
			statAngle += 270 + indexRoatetion * 10;

			float angle = Mathf.Sin (statAngle / 360 * 2 * Mathf.PI);

			transform.rotation = Quaternion.Euler (0, 0, Mathf.Sin (angle * indexRoatetion / 360 * 2 * Mathf.PI) * 180 / Mathf.PI);

		} else if (effectStep == 2) {
			if(flowTarget == null){
				return;
			}
			float indexRoatetion = Random.Range (0f, 3f);
			// The angle grows by 5 to 8 per frame in one direction, or shrinks by 1 to 4 in the
			// other. The sine mapping below keeps the tilt within about ±57 degrees.
			flagRotation += collapseDirection?(5 + indexRoatetion):((1 + indexRoatetion) * -1);

			transform.rotation = Quaternion.Euler (0, 0, Mathf.Sin (flagRotation / 360 * 2 * Mathf.PI) * 180 / Mathf.PI);
			// A world-space y from the target is written into the local y, while the local x and z
			// are kept.
			transform.localPosition = new Vector3 (transform.localPosition.x , flowTarget.position.y , transform.localPosition.z);
		}

	}
}
