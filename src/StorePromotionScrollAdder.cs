/*
 * Lists the store promotions that are currently running, in a vertical scroll field.
 * initializingAdder must run first to set dbManager and the hint label. updateInfo rebuilds the
 * event list from shop data through getStorePromotionInfo and creates any missing item objects. It
 * then fills and shows one item per event, starts each banner download, hides the leftover items
 * and sizes the content. createNewElement stacks each new item under the previous one.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorePromotionScrollAdder : UIScrollFieldAdder
{
    DatabaseManager dbManager;
    TextMeshEx hint;
    List<Transform> items = new List<Transform>();
    List<StoreEventStaticInfoObject> storeEventList = new List<StoreEventStaticInfoObject>();

    public Transform storePromotionDisplayPrefab;

    public override void initializingAdder()
    {
        dbManager = DatabaseManager.getRuntime();
        hint = transform.Find("Content/Hint").GetComponent<TextMeshEx>();

        base.initializingAdder();
    }

    public override void updateInfo()
    {
        getStorePromotionInfo();

        if (items.Count < storeEventList.Count)
        {
            for (int i = items.Count; i < storeEventList.Count; i++)
            {
                createNewElement(i);
            }
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (i < storeEventList.Count)
            {
                StorePromotionDisplay spd = items[i].GetComponent<StorePromotionDisplay>();
                spd.setPromotionInfo (storeEventList [i]);
                // The banner loads asynchronously, and the callback sets the sprite on the display
                // captured in spd. Each updateInfo call starts a new fetch for every shown item.
                StartCoroutine (storeEventList [i].fetchBannerImageToSprite (r => {
                    spd.eventBgPromotion.sprite = r;
                }));
                showAnItem(items[i]);
            }
            else
            {
                hideAnItem(items[i]);
            }
        }

        content.transform.localPosition = Vector3.zero;

        content.width = scrollField.width;

        // With fewer than two events, the content matches the field. Otherwise height is the
        // vertical padding plus count times (item height + vertical margins). For example, 3
        // events give 3 rows.
        if (storeEventList.Count < 2)
        {
            content.height = scrollField.height;
        }
        else
        {
            content.height = padding.y + padding.w;
            content.height += items[0].GetComponent<UIComponent>().height * storeEventList.Count;
            content.height += (margin.y + margin.w) * storeEventList.Count;
        }
    }

    void getStorePromotionInfo()
    {
        storeEventList.Clear();

        // An event is kept only if its id has static data, the current time lies strictly between
        // start and end, and its title is not empty.
        foreach (StoreEventDynamicInfoObejct e in dbManager.shop.storeEvents)
        {
            if (dbManager.shop.storeEventData.ContainsKey(e.id))
            {
                StoreEventStaticInfoObject staticInfo = dbManager.shop.storeEventData[e.id];

                if (staticInfo.startTime < DatabaseManager.now && DatabaseManager.now < staticInfo.endTime && !string.IsNullOrEmpty(staticInfo.title))
                {
                    storeEventList.Add(staticInfo);
                }
            }
        }

        // The hint text is shown only when no promotion qualifies.
        if (storeEventList.Count > 0)
        {
            hint.setText(string.Empty);
        }
        else
        {
            hint.setText(dbManager.localeString("dialogs", "storePromotions", "noPromotionhint"));
        }
    }

    protected override void createNewElement(int i)
    {
        Transform newItem = GameObject.Instantiate(storePromotionDisplayPrefab);
        newItem.GetComponent<StorePromotionDisplay>().initialize ();

        // add reference to list
        items.Add(newItem);

        // add display object to UIField
        content.addChild(newItem.GetComponent<UIIcon>());

        // x is fixed for every item, so all promotions share one column.
        Vector3 newPos = new Vector3(3.54f, 0, -0.1f);

        float height = newItem.GetComponent<UIComponent>().height;

        int k = i;

        if (k == 0)
        {
            newPos.y = -(padding.y + margin.y + height / 2f);
        }
        else
        {
            // Each item after the first is placed below the previous one, so items must be created
            // in index order.
            newPos.y = items[i - 1].localPosition.y;
            newPos.y -= height + margin.w + margin.y;
        }

        newItem.localPosition = newPos;
    }
}
