/*
 * A sprite button that shrinks to 90% while the mouse holds it. On a tap or press-end from its
 * UIEventListener, it sends methodName with parameter to target and plays audioName. show and hide
 * switch the renderer and the 2D collider together.
 */
using UnityEngine;

public class UIScreenButton : MonoBehaviour {
	[Header("---- Event target ---------------------------------")]
	public Transform target;
	public float parameter;
	public string methodName = string.Empty;

	[Header("---- Audio Settings -------------------------------")]
	public string audioName = string.Empty;
	
	public SpriteRenderer renderer { get; private set; }
	public Collider2D collider2D { get; private set; }
	
	private void Awake () {
		renderer = GetComponent <SpriteRenderer>();
		collider2D = GetComponent <Collider2D>();
	}

	private void Start (){
		GetComponent <UIEventListener> ().OnTapDelegateList += onTap;
		GetComponent <UIEventListener> ().OnPressEndDelegateList += onTap;
	}

	private void OnMouseDown (){
		transform.localScale = new Vector3 (0.9f, 0.9f, 1f);
	}

	private void OnMouseUp (){
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// DontRequireReceiver lets a target without that method pass silently. The sound plays even
	/// when no message is sent.
	/// </summary>
	public void onTap (GameObject go){
		if (target != null && !string.IsNullOrEmpty (methodName)) {
			target.SendMessage (methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		SFXspeaker.play(gameObject, audioName, 0.2f);
	}
	
	public void show (){
		renderer.enabled = true;
		collider2D.enabled = true;
	}
	
	public void hide (){
		renderer.enabled = false;
		collider2D.enabled = false;
	}
}
