/*
 * Blinking "next" marker under the talk bubble. While shown, it toggles its sprite every
 * blinkDelay seconds, and a tap or press-end on it turns on the player's bubbleClicked trigger,
 * which ends the wait on a line. hide() disables sprite and collider, so the button takes no
 * clicks while hidden.
 */
using UnityEngine;

public class CutsceneNextButton : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private BoxCollider2D  boxCollider2D;

    public float blinkDelay;
    private float timer;

    private bool isHide = true;
    private bool blink  = true;

    //-----------------------------------

    public void initialize(CutscenePlayer cutscenePlayer = null)
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider2D  = GetComponent<BoxCollider2D>();

        // With no player, no click handlers are hooked and the button only blinks.
        if (cutscenePlayer != null)
        {
            UIEventListener el = GetComponent<UIEventListener>();
            el.OnTapDelegateList      += cutscenePlayer.bubbleClicked.turnOn;
            el.OnPressEndDelegateList += cutscenePlayer.bubbleClicked.turnOn;
        }

        hide();
    }

    private void Update()
    {
        if (!isHide)
        {
            timer += Time.deltaTime;
            if (timer > blinkDelay)
            {
                blink = !blink;
                timer = 0f;
            }

            spriteRenderer.enabled = blink;
        }
    }

    //-----------------------------------

    public void show()
    {
        isHide = false;
        blink  = true;
        timer  = 0f;

        spriteRenderer.enabled = true;
        boxCollider2D.enabled = true;
    }

    public void hide()
    {
        isHide = true;

        spriteRenderer.enabled = false;        
        boxCollider2D.enabled = false;
    }
}
