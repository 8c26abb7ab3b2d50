/*
 * Store page selling three monthly membership packages and showing time left on the current
 * membership. initialize fills the fixed texts and wires the buttons, and updateInfo fills prices
 * and gift totals per package from the shop's daily income events. Update refreshes the countdown
 * every frame from the membership end time. A buy button starts buyCashItem, which registers
 * onPurchaseFinish with the store dialog's purchaser and waits for it. isCheckingOrder, set there
 * and cleared by the callback, blocks further purchases until the result arrives. On success the
 * gifts are granted and mission progress updated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreMonthlyPage : UIIcon, IStorePage
{
    private DatabaseManager dbManager;
    private StoreDialog storeDialog;

    [Header("---- Component Handlers ---------------------------")]
    public TextMeshEx hintLabel;
    public UIIcon timePanel;
    public UILabel timerHint;
    public TextMeshEx countdown;
    public TextMeshEx timerLabel;
    /// <summary>
    /// These per-package lists are indexed 0 to 2 by initialize and the buy handlers, and by
    /// updateInfo up to the number of daily income events, so each needs at least that many
    /// entries.
    /// </summary>
    public List<UIButton> buyButton = new List<UIButton>();
    public List<TextMeshEx> buyLabel = new List<TextMeshEx>();
    public List<TextMeshEx> dayLabel = new List<TextMeshEx>();
    public List<TextMeshEx> daysLabel = new List<TextMeshEx>();
    public List<TextMeshEx> refundLabel = new List<TextMeshEx>();
    public List<TextMeshEx> dialyLabel = new List<TextMeshEx>();
    public List<TextMeshEx> totalGetLabel = new List<TextMeshEx>();
    public List<TextMeshEx> dailyGetNumber = new List<TextMeshEx>();
    public List<TextMeshEx> refundNumber = new List<TextMeshEx>();
    public List<TextMeshEx> totalNumber = new List<TextMeshEx>();
    public UIIcon infoBubble;
    public TextMeshEx infoLabel;
    public UIScrollField infoScrollField;
    public UIContent infoContent;
    public UIButton infoButton;
    public UIIcon infoCloseBG;
    /// <summary>
    /// Set by buyCashItem and read after the purchase callback, so only one purchase at a time is
    /// tracked; isCheckingOrder enforces that.
    /// </summary>
    private StoreEventStaticInfoObject currentBuyInfo;
    private bool isCheckingOrder;
    /// <summary>
    /// Holds the Purchaser.PurchaseResult cast to int, written by onPurchaseFinish.
    /// </summary>
    private int orderResult;

    public StoreMonthlyPage()
	{
	}

   public void initialize(StoreDialog storeDialog)
    {
        dbManager = DatabaseManager.getRuntime();
        this.storeDialog = storeDialog;

        for (int i = 0; i < 3; i++)
        {
            daysLabel[i].setText(dbManager.localeString("dialogs", "storeMonthly", "days"));
            refundLabel[i].setText(dbManager.localeString("dialogs", "storeMonthly", "refund"));
            dialyLabel[i].setText(dbManager.localeString("dialogs", "storeMonthly", "dailyGet"));
            totalGetLabel[i].setText(dbManager.localeString("dialogs", "storeMonthly", "totalGet"));
        }
        hintLabel.setText(dbManager.localeString("dialogs", "storeMonthly", "hint"));
        timerLabel.setText(dbManager.localeString("dialogs", "storeMonthly", "timer"));
        timerHint.transform.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "storeMonthly", "timerHint"));
        infoButton.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "storeMonthly", "hintButton"));
        infoLabel.setText(dbManager.localeString("dialogs", "storeMonthly", "info"));
        // A short info text makes the scroll content exactly as tall as the field. A longer one
        // makes it the text height plus 0.1, so the last line can scroll fully into view.
        if (infoLabel.renderer.bounds.size.y < infoScrollField.height)
        {
            infoContent.height = infoScrollField.GetComponent<UIScrollField>().height;
        }
        else
        {
            infoContent.height = infoLabel.renderer.bounds.size.y + 0.1f;
        }

        timerHint.hide();
        infoBubble.hide();
        UIEventListener temp;
        temp = buyButton[0].GetComponent<UIEventListener>();
        temp.OnTapDelegateList += clickBuyBtn1;
        temp.OnPressEndDelegateList += clickBuyBtn1;
        temp = buyButton[1].GetComponent<UIEventListener>();
        temp.OnTapDelegateList += clickBuyBtn2;
        temp.OnPressEndDelegateList += clickBuyBtn2;
        temp = buyButton[2].GetComponent<UIEventListener>();
        temp.OnTapDelegateList += clickBuyBtn3;
        temp.OnPressEndDelegateList += clickBuyBtn3;
        temp = infoButton.GetComponent<UIEventListener>();
        temp.OnTapDelegateList += openInfoBubble;
        temp.OnPressEndDelegateList += openInfoBubble;
        temp = infoCloseBG.GetComponent<UIEventListener>();
        temp.OnTapDelegateList += closeInfoBubble;
        temp.OnPressEndDelegateList += closeInfoBubble;
        hide();
    }

    private void Update()
    {
        // Milliseconds left on the membership; it is negative once the end time has passed.
        long leftTime = dbManager.tribeInfo.hocMemberInfo.endTime - DatabaseManager.now;
        string countdownText;
        // Milliseconds are turned into TimeSpan ticks (10,000 per millisecond) so whole days can
        // be read off.
        System.TimeSpan timePhase = new System.TimeSpan(leftTime * System.TimeSpan.TicksPerMillisecond);
        // Above two days only whole days are shown, e.g. 3.7 days reads as "3" plus the days text.
        // Two days or less uses the shared time-left format.
        if (timePhase.TotalDays > 2)
        {
            countdownText = Mathf.FloorToInt((float)timePhase.TotalDays) + " " + dbManager.localeString("dialogs", "storeMonthly", "days");
        }
        else
        {
            countdownText = UILabel.getTimeLeftString(leftTime);
        }
        countdown.setText(countdownText);
    }

    /// <summary>
    /// Part of IStorePage; this page ignores the selected event because it always shows all daily
    /// income events.
    /// </summary>
    public void setEvent(StoreEventDynamicInfoObejct dynamicInfo)
    {
        // Do nothing.
    }

    public void updateInfo()
    {
        for (int i = 0; i < dbManager.shop.dailyIncomeEvents.Count; i++)
        {
            // Static package data is looked up by the id of the i-th daily income event, so label
            // slot i always matches event i.
            StoreEventStaticInfoObject monthlyInfo = dbManager.shop.storeEventData[dbManager.shop.dailyIncomeEvents[i].id];
            string priceString = storeDialog.purchaser.getLocalePriceString(monthlyInfo.itemId);
            // If the purchaser has no localized price for the item, the shop's cash amount is
            // shown with two decimals, e.g. 4.99 becomes "USD 4.99".
            if (string.IsNullOrEmpty(priceString))
            {
                priceString = "USD " + dbManager.shop.cashItemList[monthlyInfo.itemId].amount.ToString("0.00");
            }
            buyLabel[i].setText(priceString);
            int amountPerDay = 0;
            int refundAmount = 0;
            for (int j = 0; j < monthlyInfo.gifts.Length; j++)
            {
                for (int k = 0; k < monthlyInfo.gifts[j].Length; k++)
                {
                    // Gifts of type 2 are summed into the refund figure and type 99 into the
                    // per-day figure; gifts of other types don't change any label.
                    if (monthlyInfo.gifts[j][k].type == 2)
                    {
                        refundAmount += monthlyInfo.gifts[j][k].amount;
                    }
                    // HOEX
                    else if (monthlyInfo.gifts[j][k].type == 99)
                    {
                        amountPerDay += monthlyInfo.gifts[j][k].amount;
                    }
                }
            }
            refundNumber[i].setText(refundAmount.ToString());
            dayLabel[i].setText("+" + amountPerDay);
            dailyGetNumber[i].setText(dbManager.dailyIncomeSoulgem.ToString());
            // Total is refund plus per-day amount times dailyIncomeSoulgem, e.g. refund 300,
            // per-day 30 and dailyIncomeSoulgem 10 give 300 + 300 = 600.
            totalNumber[i].setText((refundAmount + amountPerDay * dbManager.dailyIncomeSoulgem).ToString());
        }
    }

    public override void show()
    {
        base.show();
        // Active membership shows the countdown panel; expired or missing membership shows the
        // timer hint instead.
        if (DatabaseManager.now < dbManager.tribeInfo.hocMemberInfo.endTime)
        {
            timePanel.show();
            timerHint.hide();
        }
        else
        {
            timePanel.hide();
            timerHint.show();
        }
    }

    public override void hide()
    {
        timerHint.hide();
        base.hide();
    }

    public void clickBuyBtn1(GameObject go)
    {
        // Ignored while a purchase is waiting for its result, so repeated taps can't start
        // overlapping purchases.
        if (isCheckingOrder)
            return;
        StartCoroutine(buyCashItem(dbManager.shop.storeEventData[dbManager.shop.dailyIncomeEvents[0].id]));
    }

    public void clickBuyBtn2(GameObject go)
    {
        if (isCheckingOrder)
            return;
        StartCoroutine(buyCashItem(dbManager.shop.storeEventData[dbManager.shop.dailyIncomeEvents[1].id]));
    }

    public void clickBuyBtn3(GameObject go)
    {
        if (isCheckingOrder)
            return;
        StartCoroutine(buyCashItem(dbManager.shop.storeEventData[dbManager.shop.dailyIncomeEvents[2].id]));
    }

    public void openInfoBubble(GameObject go)
    {
        infoBubble.show();
    }

    public void closeInfoBubble(GameObject go)
    {
        infoBubble.hide();
    }

    private IEnumerator buyCashItem(StoreEventStaticInfoObject staticInfo)
    {
        SystemDialog.showConnectingSplash(0f);
        currentBuyInfo = staticInfo;
        isCheckingOrder = true;
        // The callback is registered before Buy is called, so a result reported during Buy itself
        // is still caught.
        storeDialog.purchaser.onPurchaseFinish += onPurchaseFinish;
        storeDialog.purchaser.Buy(staticInfo.id, staticInfo.itemId);
        // onPurchaseFinish clears isCheckingOrder; the coroutine resumes at most once per frame
        // until then.
        while (isCheckingOrder)
            yield return null;

        SystemDialog.hideConnectingSplash();
        if (orderResult == (int)Purchaser.PurchaseResult.Success)
        {
            int poExpandAmount = 0;
            // Type 99 gifts are collected into one amount for expandHOCpass; every other gift type
            // is added straight to the tribe.
            for (int i = 0; i < currentBuyInfo.gifts.Length; i++)
            {
                for (int j = 0; j < currentBuyInfo.gifts[i].Length; j++)
                {
                    // HOEX
                    if (currentBuyInfo.gifts[i][j].type == 99)
                    {
                        poExpandAmount += currentBuyInfo.gifts[i][j].amount;
                    }
                    else
                    {
                        currentBuyInfo.gifts[i][j].addToTribe(dbManager.tribeInfo);
                    }
                }
            }
            dbManager.shop.expandHOCpass(poExpandAmount);
            timePanel.show();
            timerHint.hide();
            dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.depositCash, 1);
            // Deposit missions advance by one purchase and by the item's cash amount rounded down,
            // e.g. 9.99 counts as 9.
            dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedDepositSoulgem, Mathf.FloorToInt(dbManager.shop.cashItemList[staticInfo.itemId].amount));
            storeDialog.show(false);
        }
        else if (orderResult == (int)Purchaser.PurchaseResult.UserCancelled)
        {
            // Cancellation and other failures show different messages, and the coroutine waits
            // until the message is confirmed.
            yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "purchase", "cancel"), string.Empty));
        }
        else
        {
            yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "purchase", "fail"), string.Empty));
        }
    }

    public void onPurchaseFinish(Purchaser.PurchaseResult result)
    {
        // The handler removes itself so each purchase gets exactly one callback, and a later
        // purchase on another page doesn't reach this one.
        storeDialog.purchaser.onPurchaseFinish -= onPurchaseFinish;
        isCheckingOrder = false;
        orderResult = (int)result;
    }
}
