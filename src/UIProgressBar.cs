/*
 * The value is clamped to 0–1 and becomes progress's local x scale, with y and z reset to 1.
 */
using UnityEngine;

public class UIProgressBar : UIComponent {
	public Transform progress;

	private float _percent = 1f;
	
	public float percent { 
		get {
			return _percent;
		}
		
		set {
			if (value > 1f) {
				_percent = 1f;
			} else if (value < 0f) {
				_percent = 0f;
			} else {
				_percent = value;
			}
			Vector3 tmp = Vector3.one;
			tmp.x *= _percent;
			progress.localScale = tmp;
		}
	}
}
