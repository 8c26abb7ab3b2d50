/*
 * Button that swaps among normal, pressed and disabled sprites and keeps its Collider2D on only
 * while it is shown and enabled; releasing the mouse plays the sound named by audioName.
 */
using UnityEngine;

[RequireComponent (typeof (Collider2D))]
public class UIButton : UIComponent {
    //resource
    //------------------------------------------------------------
    [Header ("---- Resources ------------------------------------")]
    public Sprite normal, pressed, disabled;
    //------------------------------------------------------------
    protected SpriteRenderer sprite;
    public  string audioName = "click";

    //------------------------------------------------------------
    protected override void Awake () {
        base.Awake ();
        sprite = GetComponent<SpriteRenderer> ();
        // normal is replaced by whatever sprite the SpriteRenderer shows at Awake, so a value set
        // in the inspector is overwritten.
        normal = sprite.sprite;
        _enabled = true;
    }

    public override void show () {
        // base.show turns the collider on first; this then switches it back off and shows the
        // disabled sprite when the button is disabled.
        base.show ();
        if (_enabled) {
            sprite.sprite = normal;
            collider2D.enabled = true;
        } else {
            sprite.sprite = disabled;
            collider2D.enabled = false;
        }
    }
    public override void hide () {
        base.hide ();
        collider2D.enabled = false;
    }

    private bool _enabled;//button status
    public virtual bool enabled {
        get {
            return _enabled;
        }
        set {
            // Setting the same value does nothing; otherwise the collider and sprite follow the
            // new state.
            if (_enabled == value)
                return;
            _enabled = value;
            collider2D.enabled = value;
            if (_enabled) {
                sprite.sprite = normal;
            } else {
                sprite.sprite = disabled;
            }
        }
    }


    public void OnMouseDown () {
        // The pressed sprite appears only when the press lies inside the cutoff rectangle.
        if (enabled && checkInsideCutoff (Input.mousePosition)) {
            sprite.sprite = pressed;
        }
    }
    public void OnMouseUp () {
        if (enabled) {
            sprite.sprite = normal;
        }
        SFXspeaker.play (gameObject, audioName, 0.2f);
    }



    /// <summary>
    /// Disables the button and recolors the label when one is given; enableLabeledButton does the
    /// same with enabled set to true.
    /// </summary>
    public static void disableLabeledButton (UIButton btn, UILabel lbl, Color textColor) {
        btn.enabled = false;
        if (lbl != null) {
            lbl.color = textColor;
        }
    }

    public static void enableLabeledButton (UIButton btn, UILabel lbl, Color textColor) {
        btn.enabled = true;
        if (lbl != null) {
            lbl.color = textColor;
        }
    }
}
