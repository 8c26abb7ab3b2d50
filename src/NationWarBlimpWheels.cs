/*
 * Each frame, the anchor's local y position is fed into the Animator's speed parameter, so the
 * wheel animation follows the anchor's height.
 */
using UnityEngine;

public class NationWarBlimpWheels : MonoBehaviour {
	public Transform anchor;
	private Animator anim;
	private int speedHash;

	void Start () {
		this.anim = this.GetComponent<Animator> ();
		this.speedHash = Animator.StringToHash ("speed");
	}
	
	void Update () {
		if (this.anchor != null) {
			this.anim.SetFloat (this.speedHash, this.anchor.localPosition.y);
		}
	}
}
