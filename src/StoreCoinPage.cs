using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The store's coin page: the coin offers among the cash items (shop.soulGemToCoinItemList, those
/// whose gift is coins), one row each with the coins it gives and its price in soul gems (the item's
/// amount). A tap asks to spend the soul gems and buys the coins from the server (soulGemToCoin); a
/// refusal shows the server's message and changes nothing.
/// </summary>
public class StoreCoinPage : UIIcon, IStorePage
{
    DatabaseManager dbManager;

    public Transform coinShopDisplayPrefab;
    public float rowHeight = 1.2f;
    private List<Transform> items = new List<Transform>();
    private bool buying;

    public void initialize(StoreDialog storeDialog)
    {
        dbManager = DatabaseManager.getRuntime();
        hide();
    }

    public void setEvent(StoreEventDynamicInfoObejct dynamicInfo)
    {
    }

    public void updateInfo()
    {
        List<CashItemInfoObject> list = dbManager.shop.soulGemToCoinItemList;
        for (int i = items.Count; i < list.Count; i++) {
            Transform item = Instantiate(coinShopDisplayPrefab);
            UIEventListener listener = item.GetComponent<UIEventListener>();
            listener.OnTapDelegateList += buttonDelegate;
            listener.OnPressEndDelegateList += buttonDelegate;
            items.Add(item);
            addChild(item.GetComponent<UIIcon>());
            item.localPosition = new Vector3(0f, 1.2f - i * rowHeight, -0.1f);
        }
        for (int i = 0; i < items.Count; i++) {
            if (i < list.Count) {
                items[i].Find("Coin").GetComponent<TextMeshEx>().setText(list[i].gifts[0].offer.ToString());
                items[i].Find("Price").GetComponent<TextMeshEx>().setText(((int)list[i].amount).ToString());
            } else {
                items[i].GetComponent<UIIcon>().hide();
            }
        }
    }

    public void buttonDelegate(GameObject go)
    {
        if (buying) {
            return;
        }
        StartCoroutine(buy(dbManager.shop.soulGemToCoinItemList[items.IndexOf(go.transform)]));
    }

    IEnumerator buy(CashItemInfoObject info)
    {
        buying = true;
        int cost = (int)info.amount;
        int coins = info.gifts[0].offer;
        if (dbManager.tribeInfo.soulGem < cost) {
            yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "notEnoughSoulgem"), string.Empty));
            buying = false;
            yield break;
        }
        int ok = -1;
        yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(string.Format(dbManager.localeString("dialogs", "shop", "confirmBuyCoin"), coins), cost, x => ok = x));
        if (ok == 1) {
            bool success = false;
            SystemDialog.showConnectingSplash();
            yield return StartCoroutine(dbManager.buyCashItem(info.itemId, x => success = x));
            SystemDialog.hideConnectingSplash();
            if (success) {
                dbManager.tribeInfo.soulGem -= cost;
                dbManager.tribeInfo.coin += coins;
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedConsumeSoulgem, cost);
            }
        }
        buying = false;
    }
}
