/*
 * Opens the store window and runs it as a coroutine-driven flow until the user leaves, then
 * decides which window comes next. open maps its argument to a store event id and starts
 * storeDialogFlowControl, which calls startControlFlow, opens the store dialog and polls the
 * public triggers once per frame. Other code ends the flow by turning on a trigger. cashStore or
 * tokenStore pushes a follow-up entry and sets next, back and exit just stop, and
 * showPromotionReward opens a reward info dialog on top. endControlFlow then uses next and back to
 * choose between reopening, popping or clearing the window stack, and restores the navigation bars
 * if nothing is showing.
 */
using System.Collections;
using UnityEngine;

public class StoreDialogs : DialogEntries
{
    public StoreDialog storeDialog;
    public StorePromotionRewardInfoDialog storePromotionRewardInfoDialog;

    private WindowManager windowManager;
    private PvEcaveScene pveCaveScene;
    private CameraControl cameraCtrl;

    /// <summary>
    /// True between startControlFlow and endControlFlow, so a second open call made while the store
    /// is up is ignored instead of starting a second loop.
    /// </summary>
    private bool flowControlInAction;

    public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger back = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger cashStore = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger tokenStore = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger upperLimitStore = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger showPromotionReward = new CoroutineUtility.Trigger();
    
	public StoreDialogs()
	{
	}

	public Collider2D collider2D {get; private set;}

	public enum StoreDialogEntry
    {
        shop,
        cashStore,
        tokenStore,
        hocStore
	}

    public void initialize()
    {
        windowManager = WindowManager.getRuntime();
        pveCaveScene = PvEcaveScene.getRuntime();
        cameraCtrl = CameraControl.getRuntime();

        // The full-screen collider catches taps outside the store and turns exit on. It stays
        // disabled outside a running flow so it doesn't block input elsewhere.
        UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());
        collider2D = GetComponent<Collider2D>();
        collider2D.enabled = false;
        UIEventListener listener = GetComponent<UIEventListener>();
        listener.OnTapDelegateList += exit.turnOn;
        listener.OnPressEndDelegateList += exit.turnOn;

        storeDialog.initialize();
        storePromotionRewardInfoDialog.initialize();
    }

    public override void open(params object[] param)
    {
        if (flowControlInAction)
            return;
        // Without arguments nothing opens. A StoreDialogEntry argument is mapped to an event type;
        // any other first argument is unboxed as an int event id.
        if ((param != null) && (param.Length > 0))
        {
            if (param[0].GetType() == typeof(StoreDialogEntry))
            {
                switch ((StoreDialogEntry)param[0])
                {
                    case StoreDialogEntry.shop:
                        StartCoroutine(storeDialogFlowControl((int)StoreDialog.EventType.hotSale));
                        break;
                    case StoreDialogEntry.cashStore:
                        StartCoroutine(storeDialogFlowControl((int)StoreDialog.EventType.normal));
                        break;
                    case StoreDialogEntry.tokenStore:
                        StartCoroutine(storeDialogFlowControl((int)StoreDialog.EventType.token));
                        break;
                    case StoreDialogEntry.hocStore:
                        StartCoroutine(storeDialogFlowControl((int)StoreDialog.EventType.monthly));
                        break;
                    default:
                        break;
                }
                return;
            }
            int targetEvent = (int)param[0];
            // Ids above promotionReward have that value subtracted before use, so with
            // promotionReward equal to N an argument of N+3 opens event 3.
            if (targetEvent > (int)StoreDialog.EventType.promotionReward)
            {
                StartCoroutine(storeDialogFlowControl(targetEvent - (int)StoreDialog.EventType.promotionReward));
                return;
            }
            StartCoroutine(storeDialogFlowControl(targetEvent));
        }
    }

    private void startControlFlow()
    {
        // Triggers left on from the previous flow are cleared so endControlFlow only sees this
        // flow's outcome.
        next.reset();
        back.reset();
        exit.reset();
        flowControlInAction = true;

        collider2D.enabled = true;
        // The filter depth of -5 matches the value restored after the promotion reward dialog,
        // which temporarily uses -6.
        cameraCtrl.showFilter(-5f);
        if (pveCaveScene != null)
            pveCaveScene.pveNaviBar.hide();
        else
            windowManager.hideNaviBars();
    }

    private void endControlFlow()
    {
        flowControlInAction = false;

        collider2D.enabled = false;
        cameraCtrl.hideFilter();
        // next reopens the top of the window stack, which the loop has just pushed as the cash or
        // token store entry. back drops the top entry and reopens the one beneath it. Any other
        // ending clears the stack and reopens only if the window manager still reports a window
        // showing.
        if (next.isOn())
            windowManager.openLastDialog();
        else if (back.isOn())
        {
            windowManager.popLastDialog();
            windowManager.openLastDialog();
        }
        else
        {
            windowManager.clearStack();
            if (windowManager.isShowing())
            {
                windowManager.openLastDialog();
            }
        }

        // Navigation bars come back only when no window remains open. The cave scene's own bar is
        // used when that scene exists, otherwise the window manager's bars.
        if (!windowManager.isShowing())
        {
            if (pveCaveScene != null)
                pveCaveScene.pveNaviBar.show();
            else
                windowManager.showNaviBars();
        }
    }

    private IEnumerator storeDialogFlowControl(int targetEventId)
    {
        cashStore.reset();
        tokenStore.reset();
        showPromotionReward.reset();
        startControlFlow();
        // The first argument passes on whether the window manager's animation trigger is on.
        storeDialog.open(windowManager.animationTrigger.isOn(), targetEventId);
        while (true)
        {
            if (cashStore.isOn())
            {
                // The store re-enters itself through the window stack with a sub-entry, so
                // endControlFlow's openLastDialog calls open again with cashStore or tokenStore.
                windowManager.Add("storeDialogs", StoreDialogEntry.cashStore);
                next.turnOn();
                break;
            }
            if (tokenStore.isOn())
            {
                windowManager.Add("storeDialogs", StoreDialogEntry.tokenStore);
                next.turnOn();
                break;
            }
            if (showPromotionReward.isOn())
            {
                // Reward details are read from the store dialog at the moment the trigger fires
                // and handed to the info dialog, and the loop waits until that coroutine finishes.
                var eventInfo = storeDialog.storeEventStaticInfoObject;
                var rewardID = storeDialog.rewardID;
                var gotReward = storeDialog.gotReward;
                // Moving the filter to -6 while the reward info is shown and back to -5 afterwards
                // keeps the filter layered between the reward dialog and the store.
                cameraCtrl.showFilter(-6f);
                yield return StartCoroutine(storePromotionRewardInfoDialog.open(eventInfo, rewardID, gotReward));
                cameraCtrl.showFilter(-5f);
            }
            else if (back.isOn())
            {
                back.turnOn();
                break;
            }
            else if (exit.isOn())
            {
                break;
            }
            // Polling once per frame; the triggers are checked in priority order, so cashStore
            // wins over tokenStore, and both win over reward, back and exit set in the same frame.
            yield return null;
        }
        storeDialog.close();
        endControlFlow();
    }
}
