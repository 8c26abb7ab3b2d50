/*
 * Turns a press and release of the mouse on this object into one UIEventListener tap, ignoring
 * presses begun while the main camera has a Raycaster component.
 */
using UnityEngine;

[RequireComponent(typeof(UIEventListener))]
public class SimpleMouseEvent : MonoBehaviour
{
    private UIEventListener uie;
    private bool isPressed;

    void Start()
    {
        this.uie = this.GetComponent<UIEventListener>();
    }

    void OnMouseDown()
    {
        if (!isPressed)
        {
            if (Camera.main.GetComponent<Raycaster>() == null)
            {
                isPressed = true;
            }
        }
    }

    void OnMouseUp()
    {
        if(isPressed)
        {
            isPressed = false;
            uie.OnTap();
        }
    }
}
