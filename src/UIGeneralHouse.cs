/*
 * initialize stores an action, initializes the HouseBumper with this transform and subscribes
 * onPress to tap and press-end events, so either event invokes the action. Events arriving before
 * initialize find action null.
 */
using UnityEngine;
using System;

[RequireComponent (typeof (UIEventListener))]
[RequireComponent (typeof (HouseBumper))]
public class UIGeneralHouse : MonoBehaviour {
    private System.Action action;
    public virtual void initialize (Action action) {
        this.action = action;
        GetComponent<HouseBumper> ().initialize (transform);
        UIEventListener listener = GetComponent<UIEventListener> ();
        listener.OnTapDelegateList += onPress;
        listener.OnPressEndDelegateList += onPress;
    }

    public void onPress (GameObject go) {
        action.Invoke ();
    }
}
