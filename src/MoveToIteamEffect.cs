/*
 * Once startMove is set, eases this object toward target each frame with iTween.MoveUpdate. When
 * it comes within 0.4 vertically and 0.7 horizontally, it adds a UIFadeOutEffect, just once, whose
 * callback destroys the object.
 */
using UnityEngine;
using System;

public class MoveToIteamEffect : MonoBehaviour {
	
	public Transform target;
	public bool startMove = false;
	public float moveTime = 1.0f;
	UIFadeOutEffect fadeOut;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(startMove)
			iTween.MoveUpdate(gameObject,target.position,moveTime);

		// The distance check runs even when startMove is false.
		if(Math.Abs(transform.position.y - (target.position.y - 0.01f))  <= 0.4f)
		{
			if(Math.Abs(transform.position.x - target.position.x) <= 0.7f && fadeOut == null)
			{
				fadeOut = gameObject.AddComponent<UIFadeOutEffect>();
				fadeOut.begin (endEffect);
			}
		}

	}

	public void endEffect (GameObject go) {
		Destroy (gameObject);
	}
}
