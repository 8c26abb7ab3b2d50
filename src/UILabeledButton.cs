/*
 * A button that recolours listed components while disabled. Awake records each component's
 * starting color. When the enabled setter actually changes the value, it gives every entry either
 * its recorded color or its disabledColor.
 */
using UnityEngine;

public class UILabeledButton : UIButton {
	[System.Serializable]
	public class ColorOverrideSetting{
		public UIComponent component;
		public Color disabledColor;
	}

	[Header("---- Settings -------------------------------------")]
	public ColorOverrideSetting [] colorOverrideSettings;
	private Color[] originalColor;
	
	protected override void Awake () {
		base.Awake ();

		originalColor = new Color[colorOverrideSettings.Length];
		for (int i = 0; i < colorOverrideSettings.Length; i++) {
			originalColor [i] = colorOverrideSettings[i].component.color;
		}
	}
	
	public override bool enabled {
		get {
			return base.enabled;
		}
		set {
			if (base.enabled == value) {
				return;
			}
			base.enabled = value;

			applyColor (value);
		}
	}

	private void applyColor(bool isEnabled){
		for (int i = 0; i < colorOverrideSettings.Length; i++) {
			colorOverrideSettings [i].component.color = enabled ? originalColor [i] : colorOverrideSettings [i].disabledColor;
		}
	}
}
