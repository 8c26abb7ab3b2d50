/*
 * Store page for buying soul gems. show refreshes the item list. buttonDelegate starts a purchase
 * coroutine that subscribes to the purchaser and calls Buy, then keeps the connecting splash up
 * until onPurchaseFinish stores the result. A dialog then reports the outcome. On success the
 * coroutine adds gems, records the purchase count, refreshes the list and updates mission
 * progress. orderChecking stops a second purchase from starting while one is pending.
 */
using UnityEngine;
using System.Collections;

public class StoreSoulGemPage : UIIcon, IStorePage
{
    DatabaseManager dbManager;

    public SoulStoneShopScrollAdder soulStoneShopScrollAdder;

    StoreDialog storeDialog;

    bool orderChecking = false;
    bool waitOrderCheck;
    int orderResult;
    string orderMessage;

    public void initialize(StoreDialog storeDialog)
    {
        dbManager = DatabaseManager.getRuntime();

        this.storeDialog = storeDialog;

        soulStoneShopScrollAdder.initializingAdder(storeDialog, this);

        hide();
    }

    public void setEvent(StoreEventDynamicInfoObejct dynamicInfo)
    {

    }

    public void updateInfo()
    {
    }

    public override void show()
    {
        base.show();
        soulStoneShopScrollAdder.hideAllItem();
        soulStoneShopScrollAdder.updateInfo();
    }

    public void close()
    {
        hide();
    }

    public override void hide()
    {
        // This stops this page's coroutines, including any order check in progress.
        StopAllCoroutines();
        base.hide();
    }

    public void buttonDelegate(GameObject go)
    {
        // Taps are ignored while a purchase is pending; onPurchaseFinish clears the flag.
        if (orderChecking)
            return;

        CashItemInfoObject info = go.GetComponent<SoulStoneShopDisplay>().infoObject;

        StartCoroutine(soulStoneOrderCheck(info));
    }

    IEnumerator soulStoneOrderCheck(CashItemInfoObject info)
    {
        orderChecking = true;
        waitOrderCheck = false;
        // The handler is attached before Buy, so it also receives a result raised during the call;
        // it detaches itself when called.
        storeDialog.purchaser.onPurchaseFinish += onPurchaseFinish;
        storeDialog.purchaser.Buy(1, info.itemId + "");

        SystemDialog.showConnectingSplash();
        while (!waitOrderCheck)
        {
            yield return null;
        }
        SystemDialog.hideConnectingSplash();

        // alert to user!
        if (orderResult == -1)
        {
            yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "shop", "buySoulStoneSucceeded"), string.Empty));
            // The first-purchase amount is used when checkFirstBuy returns true, otherwise the
            // offer amount, both from gifts[0]. The check runs before the purchase count is
            // incremented.
            if (dbManager.shop.checkFirstBuy(info))
                dbManager.tribeInfo.soulGem += info.gifts[0].first;
            else
                dbManager.tribeInfo.soulGem += info.gifts[0].offer;
            dbManager.shop.addMemberCashInfoCount(info.itemId, 1);
            
            soulStoneShopScrollAdder.hideAllItem();
            soulStoneShopScrollAdder.updateInfo();

            dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.depositCash, 1);
            dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedDepositSoulgem, Mathf.FloorToInt(info.amount));
        }
        else if (orderResult == 4)
        {
            yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "purchase", "cancel"), string.Empty));
        }
        else
        {
			yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "purchase", "fail"), string.Empty));
        }
    }

    /// <summary>
    /// The handler detaches itself, releases the wait loop, clears the pending flag and keeps the
    /// result as an int.
    /// </summary>
    public void onPurchaseFinish(Purchaser.PurchaseResult result)
    {
        storeDialog.purchaser.onPurchaseFinish -= onPurchaseFinish;

        waitOrderCheck = true;
        orderChecking = false;
        orderResult = (int)result;
    }
}
