/*
 * Holds per-event handler lists and, when an On* method is called, invokes each non-null handler
 * in the order added, passing this GameObject. DelegateList is a List whose + and - operators add
 * or remove in place and return the same list, so += on a field keeps the same list instance.
 * isBlockByCutoffArea reports when a position lies outside the attached UIComponent's cutoff
 * rectangle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DelegateList<T> : List<T> {
    public DelegateList() : base() {}
    public DelegateList(IEnumerable<T> ie) : base(ie) {}

    /// <summary>
    /// Mutates op1 itself, so every reference to the list sees the added handler; the - operator
    /// removes only the first matching entry.
    /// </summary>
    public static DelegateList<T> operator +(DelegateList<T> op1, T op2) {
        op1.Add(op2);
        return op1;
    }
    public static DelegateList<T> operator -(DelegateList<T> op1, T op2) {
        op1.Remove(op2);
        return op1;
    }
}

[RequireComponent (typeof (Collider2D))]
public class UIEventListener : MonoBehaviour {

    public DelegateList<VoidDelegate> OnTouchStartDelegateList = new DelegateList<VoidDelegate>();
    public DelegateList<VoidDelegate> OnTapDelegateList        = new DelegateList<VoidDelegate>();
    public DelegateList<VectorDelegate> OnDragStartDelegateList = new DelegateList<VectorDelegate>();
    public DelegateList<FloatDelegate>  OnPressStartDelegateList = new DelegateList<FloatDelegate>();
    public DelegateList<VoidDelegate>  OnPressEndDelegateList  = new DelegateList<VoidDelegate>();
    public DelegateList<DeepPressDelegate> OnDeepPressDelegateList     = new DelegateList<DeepPressDelegate>();

    private UIComponent ui;
    private void Awake () {
        ui = GetComponent<UIComponent> ();
    }

    public bool isBlockByCutoffArea (Vector3 mousePosition) {
        // Without a UIComponent, nothing is blocked.
        if (ui == null)
            return false;
        return !ui.checkInsideCutoff (mousePosition);
    }


    public void OnTouchStart () {
        // The lists are enumerated with foreach, so a handler that adds to or removes from the
        // same list during the call makes the List enumerator throw.
        foreach (VoidDelegate eh in OnTouchStartDelegateList) {
            if (eh != null)
                eh (gameObject);
        }
    }

    public void OnTap () {
        foreach (VoidDelegate eh in OnTapDelegateList) {
            if (eh != null)
                eh (gameObject);
        }
    }

    public void OnDragStart (Vector2 startPosition) {
        foreach (VectorDelegate eh in OnDragStartDelegateList) {
            if (eh != null)
                eh (gameObject, startPosition);
        }
    }

    public void OnPressStart (float startTime) {
        foreach (FloatDelegate eh in OnPressStartDelegateList) {
            if (eh != null)
                eh (gameObject, startTime);
        }
    }

    public void OnPressEnd () {
        foreach (VoidDelegate eh in OnPressEndDelegateList) {
            if (eh != null)
                eh (gameObject);
        }
    }

    public void OnDeepPress (float pressure) {
        foreach (DeepPressDelegate eh in OnDeepPressDelegateList) {
            if (eh != null)
                eh (gameObject, pressure);
        }
    }


    /// <summary>
    /// These handlers do nothing when invoked; UIDialog registers them on its listener.
    /// </summary>
    public static void blockTouchStartEvent (GameObject go) { }
    public static void blockTapEvent (GameObject go) { }
    public static void blockDragEvent (GameObject go, Vector2 delta) { }
    public static void blockPressStartEvent (GameObject go, float delta) { }
    public static void blockPressEndEvent (GameObject go) { }
    public static void blockDeepPressEvent (GameObject go, float pressure) { }

    public static void setToFullScreen (BoxCollider2D c) {
        // The box matches the screen boundary size, and its offset is the vector from this object
        // to the main camera.
        c.size = new Vector2 (CameraControl.screenBoundary.width, CameraControl.screenBoundary.height);
        c.offset = (Vector2) (Camera.main.transform.position - c.transform.position);

    }

}
