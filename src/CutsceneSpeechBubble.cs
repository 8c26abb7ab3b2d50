/*
 * Shows an expression icon above an NPC's head. speak loads the prefab UI/DialogBubbles/<line>
 * under the Icon child and turns on the quote sprite, while an empty or null line hides it. Each
 * call first destroys the previous icon, so at most one is shown.
 */
using UnityEngine;

public class CutsceneSpeechBubble : MonoBehaviour
{
    private SpriteRenderer quote;
    private Transform      iconHolder;

    private Transform currentContext;

    //----------------------------

    private void Awake()
    {
        quote      = GetComponent<SpriteRenderer>();
        iconHolder = transform.Find("Icon");

        speak(string.Empty);
    }

    //----------------------------

    public void speak(string line)
    {
        if (currentContext != null)
        {
            Destroy(currentContext.gameObject);
            currentContext = null;
        }

        if (string.IsNullOrEmpty(line))
        {
            quote.enabled = false;
        }
        else
        {
            Transform ga = Resources.Load<Transform>("UI/DialogBubbles/" + line);
            if (ga != null)
            {
                quote.enabled = true;
                currentContext = UnityEngine.Object.Instantiate(ga, iconHolder.position, Quaternion.identity);
                currentContext.parent = iconHolder;
            }
        }
    }
}
