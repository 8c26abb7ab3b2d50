/*
 * An item whose check icon follows selected. It starts unselected, and a mouse-up inside the
 * cutoff toggles it. show reapplies the check's visibility after base.show.
 */
using UnityEngine;

public class UISelectableItem : UIComponent {
	public UIIcon check;
	
	private bool _selected;
	
	protected override void Awake (){
		base.Awake ();
		selected = false;
	}
	
	public override void show (){
		base.show ();
		if (_selected) {
			check.show();
		} else {
			check.hide();
		}
	}
	
	public bool selected {
		get {
			return _selected;
		}
		set {
			_selected = value;

			if (_selected) {
				check.show();
			} else {
				check.hide();
			}
		}
	}
	
	public void OnMouseUp (){
		if (checkInsideCutoff (Input.mousePosition)) {
			selected = !_selected;
		}
	}
}
