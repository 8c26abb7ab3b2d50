/*
 * A one-shot or repeating callback bound to a single game step. The constructor registers the
 * listener in the game manager's list. checkGameStepToUse fires the callback on a matching step
 * and decides when the listener is spent, which isListenerUseless then reports.
 */
using System;

public class DVDGameStepListener
{
    public bool sendOneTime;
    private DVDGameManager.DVDGameStep waiteStep;
    private bool callBackOver;

    public DVDGameStepListener(DVDGameManager.DVDGameStep waiteGameStep, bool isJustSendOnTime, Action<DVDGameManager.DVDGameStep> callBack)
    {
        this.waiteStep = waiteGameStep;
        this.sendOneTime = isJustSendOnTime;
        this.onGameStepUse = callBack;
        // Because registration happens in the constructor, createListener needs no further call,
        // but the manager's runtime instance must already exist.
        dvdGameManager.gameStepListeners.Add(this);
    }

    private DVDGameManager dvdGameManager
    {
        get
        {
            return DVDGameManager.getRuntime();
        }
    }

    private event Action<DVDGameManager.DVDGameStep> onGameStepUse;

    public static DVDGameStepListener createListener(DVDGameManager.DVDGameStep waiteGameStep, bool isJustSendOnTime, Action<DVDGameManager.DVDGameStep> callBack)
    {
        return new DVDGameStepListener(waiteGameStep, isJustSendOnTime, callBack);
    }

    public void checkGameStepToUse(DVDGameManager.DVDGameStep step)
    {
        if (this.callBackOver)
            return;
        if (step == this.waiteStep)
        {
            if (this.onGameStepUse != null)
                this.onGameStepUse(this.dvdGameManager.gameStep);
            if (this.sendOneTime)
            {
                this.callBackOver = true;
                return;
            }
        }
        // Steps compare by enum order, so once a step past the awaited one arrives, the listener
        // is retired even if it never fired.
        if (step > this.waiteStep)
            this.callBackOver = true;
    }

    public bool isListenerUseless()
    {
        return this.callBackOver;
    }
}
