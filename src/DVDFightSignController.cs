/*
 * Drives the battle's large center text. Once the game's countdown timer reaches its last second,
 * a ready text and then a fight text pop in; at game end, a win or lose banner appears. Each
 * animation is a coroutine that starts an iTween scale and then waits on a local flag that the
 * completion action clears. hide deactivates every text and stops all coroutines on this
 * component, so it both resets the display and cancels any running flow.
 */
using UnityEngine;
using System.Collections;

public class DVDFightSignController : MonoBehaviour
{
    public ImageFloatText imageFloatText;
    public GameObject startFightText;
    public GameObject readyText;
    public GameObject attackWinText;
    public GameObject attackLoseText;
    /// <summary>
    /// The last whole-second countdown value shown by fightNumberCountDown; it starts at -1, so the
    /// first read of a non-negative timer differs from it.
    /// </summary>
    private int timer = -1;

    private void Awake()
    {
        hide();
        startFightText.transform.localScale = Vector3.zero;
        imageFloatText.init(0, "PVP/Textures/CountDownTimeNumber");
    }

    public void startFightTextShow()
    {
        StartCoroutine(fightCountDownFlow());
    }

    public void gameOverTextShow(bool isAttackWin)
    {
        StartCoroutine(gameResultTextAnimation(isAttackWin ? attackWinText : attackLoseText));
    }

    private IEnumerator fightCountDownFlow()
    {
        imageFloatText.gameObject.SetActive(false);
        startFightText.SetActive(false);
        readyText.SetActive(false);
        // Polls each frame until the truncated timer is 1 or less; 1.9 already passes, because it
        // casts to 1.
        while ((int)DVDGameManager.getRuntime().countDownTimer > 1)
        {
            yield return null;
        }
        yield return StartCoroutine(readyTextStart());
        yield return StartCoroutine(fightTextStart());
        // hide runs StopAllCoroutines, which also cancels any other animation started on this
        // component, such as a result banner.
        hide();
    }

    private IEnumerator fightNumberCountDown()
    {
        imageFloatText.gameObject.SetActive(true);
        imageFloatText.transform.localScale = Vector3.one;
        int countDownTime = -1;
        // Loops until the whole-second value reaches 0, and updates the shown number only when
        // that value changes.
        while (timer != 0)
        {
            if (timer != (int)DVDGameManager.getRuntime().countDownTimer)
            {
                timer = (int)DVDGameManager.getRuntime().countDownTimer;
                // Multiplying by 10, truncating, then integer-dividing by 10 gives the whole
                // seconds; 3.7 becomes 37, then 3.
                countDownTime = (int)(DVDGameManager.getRuntime().countDownTimer * 10) / 10;
                if (countDownTime == 0)
                {
                    imageFloatText.gameObject.SetActive(false);
                }
                else
                {
                    imageFloatText.setTextInt(countDownTime, Element.none, enumElementRelation.None, false);
                    imageFloatText.setTextColor(Color.red);
                    // Each new number starts at 8x scale and shrinks by 0.2 per frame below,
                    // reaching 1 after about 35 frames.
                    imageFloatText.transform.localScale = new Vector3(8f, 8f, 1f);
                }
            }
            if (imageFloatText.transform.localScale.x > 1)
            {
                imageFloatText.transform.localScale -= new Vector3(0.2f, 0.2f, 0f);
            }
            yield return null;
        }
        imageFloatText.gameObject.SetActive(false);
    }

    private IEnumerator readyTextStart()
    {
        readyText.gameObject.SetActive(true);
        readyText.transform.localScale = Vector3.zero;
        bool isAnimationing = true;

        // The flag is set before each tween; this action, handed to iTween as oncomplete, clears
        // it to end the wait loop that follows.
        System.Action completeAction = () =>
        {
            isAnimationing = false;
        };

        iTween.ScaleTo(readyText, iTween.Hash("scale", Vector3.one, "islocal", true, "easetype", iTween.EaseType.easeOutQuint, "time", 0.2f, "oncomplete", completeAction));
        
        while (isAnimationing)
        {
            yield return null;
        }

        isAnimationing = true;
        // Shrinks back to zero after a 0.5 s hold; the text is deactivated once this finishes.
        iTween.ScaleTo(readyText, iTween.Hash("scale", Vector3.zero, "islocal", true, "easetype", iTween.EaseType.easeInQuint, "time", 0.2f, "oncomplete", completeAction, "delay", 0.5f));
        
        while (isAnimationing)
        {
            yield return null;
        }

        readyText.SetActive(false);
    }

    private IEnumerator fightTextStart()
    {
        startFightText.gameObject.SetActive(true);
        startFightText.transform.localScale = Vector3.zero;
        bool isAnimationing = true;

        System.Action completeAction = () =>
        {
            isAnimationing = false;
        };

        iTween.ScaleTo(startFightText, iTween.Hash("scale", Vector3.one, "islocal", true, "easetype", iTween.EaseType.easeOutQuint, "time", 0.2f,"oncomplete",completeAction));

        while (isAnimationing)
        {
            yield return null;
        }

        isAnimationing = true;
        // Same as the ready text, but with only a 0.2 s hold before shrinking.
        iTween.ScaleTo(startFightText, iTween.Hash("scale", Vector3.zero, "islocal", true, "easetype", iTween.EaseType.easeInQuint, "time", 0.2f, "oncomplete", completeAction, "delay", 0.2f));

        while (isAnimationing)
        {
            yield return null;
        }

        startFightText.SetActive(false);
    }

    private IEnumerator gameResultTextAnimation(GameObject resultText)
    {
        // One-second delay before the banner appears. It then pops from 6x to 2x in 0.1 s, holds
        // for 3.8 s and shrinks over 0.2 s, about 5.1 s in all.
        yield return new WaitForSeconds(1f);
        resultText.gameObject.SetActive(true);
        resultText.transform.localScale = new Vector3(6f, 6f, 0f);
        bool isAnimationing = true;
        System.Action completeAction = () => { isAnimationing = false; };
        iTween.ScaleTo(resultText, iTween.Hash("scale", new Vector3(2f, 2f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutQuint, "time", 0.1f,"oncomplete",completeAction));
        while (isAnimationing)
        {
            yield return null;
        }
        yield return new WaitForSeconds(3.8f);
        isAnimationing = true;
        iTween.ScaleTo(resultText, iTween.Hash("scale", Vector3.zero, "islocal", true, "easetype", iTween.EaseType.easeInQuint, "time", 0.2f,"oncomplete",completeAction));
        while (isAnimationing)
        {
            yield return null;
        }
        resultText.SetActive(false);
    }

	public void hide()
	{
        imageFloatText.gameObject.SetActive(false);
        startFightText.SetActive(false);
        readyText.SetActive(false);
        attackWinText.SetActive(false);
        attackLoseText.SetActive(false);
        // Stopping coroutines cancels any flow in progress, so calling hide mid-animation leaves
        // every text inactive with no wait loop still pending.
        StopAllCoroutines();
	}
}
