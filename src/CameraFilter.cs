/*
 * Puts a full-screen, touch-blocking sprite at a chosen absolute z under the camera. initialize
 * finds the parts, stretches the collider, attaches the blocking handlers and then hides the
 * filter. show enables it at a given z (default -8.5), and Update keeps it centred on the camera
 * while it is visible.
 */
using UnityEngine;

public class CameraFilter : MonoBehaviour
{
    public const float defaultZ = -8.5f;

    SpriteRenderer sprite;
    Collider2D boxCollider2D;

    /// <summary>
    /// float.MinValue marks the filter as uninitialized; Update does nothing until initialize sets
    /// z.
    /// </summary>
    float z = float.MinValue;

    public void initialize()
    {
        sprite = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        boxCollider2D = GetComponent<Collider2D>();

        trackCamera();

        UIEventListener.setToFullScreen(boxCollider2D as BoxCollider2D);

        UIEventListener l = GetComponent<UIEventListener>();
        l.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
        l.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
        l.OnDragStartDelegateList += UIEventListener.blockDragEvent;
        l.OnTapDelegateList += UIEventListener.blockTapEvent;
        l.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
        l.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;

        z = 0f;

        hide();
    }

    void Update()
    {
        if (z == float.MinValue)
            return;

        if (sprite.enabled)
        {
            trackCamera();
        }
    }

    void trackCamera()
    {
        Vector3 newPos = Camera.main.transform.position;
        // Unlike the dialogs, z here is an absolute value, not an offset from the camera.
        newPos.z = z;
        transform.position = newPos;
    }

    public void show(float zOverride = defaultZ)
    {
        sprite.enabled = true;
        boxCollider2D.enabled = true;
        z = zOverride;
        trackCamera();
    }

    public void hide()
    {
        sprite.enabled = false;
        boxCollider2D.enabled = false;
    }
}
