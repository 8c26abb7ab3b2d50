/*
 * Dialog component. On Start it adds the empty block* handlers to each event list of its
 * UIEventListener, if present. create instantiates a dialog prefab from Resources under a parent,
 * sets its local position and calls the virtual initialize.
 */
using UnityEngine;

public class UIDialog : UIComponent {
    void Start () {
        //block colliding with children object
        UIEventListener listener = GetComponent<UIEventListener> ();
        if (listener != null) {
            listener.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
            listener.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
            listener.OnDragStartDelegateList += UIEventListener.blockDragEvent;
            listener.OnTapDelegateList += UIEventListener.blockTapEvent;
            listener.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
            listener.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;
        }
    }


    public void getUICompontChild () {
        // Adds each direct child that has a UIComponent; nothing checks for duplicates, so calling
        // this twice adds every child again.
        foreach (Transform child in this.transform) {
            if (child.GetComponent<UIComponent> () != null) {
                this.children.Add (child.GetComponent<UIComponent> ());
            }
        }
    }

    public virtual void initialize () {

    }

    public static UIDialog create (string prefabPath, DialogEntries parent, Vector3 localPosition) {
        // The prefab must load as a GameObject with a UIDialog component; localPosition is set
        // after parenting so it is relative to the parent.
        UIDialog result = (UIDialog.Instantiate (Resources.Load (prefabPath) as GameObject))
            .GetComponent<UIDialog> ();
        result.transform.SetParent (parent.transform);
        result.transform.localPosition = localPosition;
        result.initialize ();
        return result;
    }

    public static void alsoBootsUp (params UIDialog[] accessors) {
        // Only logs a warning for each null argument.
        foreach (UIDialog accessor in accessors) {
            if (accessor == null) {
                Debug.LogWarning ("UIDialog.alsoBootsUp: something goes wrong.");
            }
        }
    }
}
