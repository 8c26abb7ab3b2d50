/*
 * Builds a FloatTextInfo from the inspector's hit HP, max HP and type and broadcasts it as
 * showFloatText to this object and its children.
 */
using UnityEngine;

public class FloatTextTest : MonoBehaviour {

	public int hitHP = 100;
	public int maxHP = 500;
    public CreatHitFloatTextController.FloatTextType type = CreatHitFloatTextController.FloatTextType.DINO_HIT_ABILITY;

	void Awake () {

	}

	public void onFloatTextShow () {
		FloatTextInfo floatTextInfo = new FloatTextInfo(hitHP, maxHP, type);

		this.BroadcastMessage ("showFloatText", floatTextInfo, SendMessageOptions.DontRequireReceiver);
	}
}
