/*
 * Shows a 0–1 value by sliding the pivot icon along the background's bounds on one axis. Setting
 * value clamps it and moves the pivot immediately.
 */
using UnityEngine;

public class UIScrollbar : UIComponent {
	public UIIcon pivot;
	
	public UIIcon background;
	
	public enum ScrollbarDirection{
		vertical,
		horizontal
	}
	
	public ScrollbarDirection direction;
	
	private float _value;
	
	public float value {		
		get {
			return _value;	
		}
		
		set {
			_value = value;
			if (_value > 1f) {
				_value = 1f;
			}
			
			if (_value < 0f) {
				_value = 0f;
			}
			
			updatePivotPosition ();
		}
	}
	
	/// <summary>
	/// Value 0 puts the pivot's edge on the background's min edge, and 1 puts it on the max edge. A
	/// background spanning 0–4 with a pivot 1 wide at value 0.5 gives a centre of 2.
	/// </summary>
	private void updatePivotPosition (){
		Vector3 min = (background.renderer as SpriteRenderer).bounds.min;
		Vector3 max = (background.renderer as SpriteRenderer).bounds.max;
		Vector3 size = (pivot.renderer as SpriteRenderer).bounds.size;
		Vector3 pos = pivot.transform.position;
		
		switch (direction) {
		case ScrollbarDirection.vertical:
			pos.y = min.y + size.y / 2f + (max.y - min.y - size.y) * _value;
			break;
			
		case ScrollbarDirection.horizontal:
			pos.x = min.x + size.x / 2f + (max.x - min.x - size.x) * _value;
			break;
		}
		
		pivot.transform.position = pos;
	}
}
