/*
 * Puts a full-screen sprite over the view that fades toward a colour, while its collider swallows
 * every touch event. initialize must be called first: it finds the sprite, stretches the collider
 * to the screen, attaches the blocking handlers and starts fully transparent and disabled. fadeTo
 * and fadeAlpha are coroutines. Each one enables the overlay, steps the colour every frame, snaps
 * to the target at the end and disables the overlay again if it finishes fully transparent.
 */
using UnityEngine;
using System.Collections;

public class CameraFader : MonoBehaviour
{
    public const float defaultTransitTime = 0.8f;

    SpriteRenderer sprite;
    Collider2D boxCollider2D;

    public void initialize()
    {
        sprite = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        boxCollider2D = GetComponent<Collider2D>();

        UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());

        UIEventListener l = GetComponent<UIEventListener>();
        l.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
        l.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
        l.OnDragStartDelegateList += UIEventListener.blockDragEvent;
        l.OnTapDelegateList += UIEventListener.blockTapEvent;
        l.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
        l.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;

        sprite.color = new Color(0f, 0f, 0f, 0f);
        sprite.enabled = false;
        boxCollider2D.enabled = false;
    }

    public IEnumerator fadeTo(Color targetColor, float transitTime = defaultTransitTime)
    {
        if (!sprite.enabled)
        {
            sprite.enabled = true;
            boxCollider2D.enabled = true;
        }

        // This is a per-second rate for all four channels. For example, going from clear black to
        // opaque black in 0.8 s raises alpha by 1.25 per second. With a transitTime of 0 the loop
        // never runs, and the assignment after it sets the colour.
        Color step = (targetColor - sprite.color) / transitTime;
        float timer = 0f;

        while (timer < transitTime)
        {
            sprite.color += step * Time.deltaTime;
            timer += Time.deltaTime;

            yield return null;
        }
        // Summed frame steps rarely land exactly on the target, so the colour is set directly at
        // the end.
        sprite.color = targetColor;

        // A fully transparent result disables the sprite and the collider, so touches reach the
        // objects underneath again.
        if(sprite.color.a <= 0)
        {
            sprite.enabled = false;
            boxCollider2D.enabled = false;
        }
    }

    /// <summary>
    /// Only alpha animates here. RGB jumps to the target's values at once, then alpha moves
    /// linearly and is clamped to 0..1 each frame.
    /// </summary>
    public IEnumerator fadeAlpha(Color targetColor, float transitTime = defaultTransitTime)
    {
        if (!sprite.enabled)
        {
            sprite.enabled = true;
            boxCollider2D.enabled = true;
        }

        float targetAlpha = targetColor.a;
        sprite.color = new Color(targetColor.r, targetColor.g, targetColor.b, sprite.color.a);
        float stepA = (targetAlpha - sprite.color.a) / transitTime;
        float timer = 0f;

        while (timer < transitTime)
        {
            float a = sprite.color.a + stepA * Time.deltaTime;

            if (a < 0f)
                a = 0f;

            if (a > 1f)
                a = 1f;

            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, a);

            if (a < 0f || a > 1f)
                break;
            
            timer += Time.deltaTime;

            yield return null;
        }
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, targetAlpha);

        if (sprite.color.a <= 0)
        {
            sprite.enabled = false;
            boxCollider2D.enabled = false;
        }
    }
}
