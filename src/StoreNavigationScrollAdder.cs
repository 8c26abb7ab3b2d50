/*
 * Builds the store's navigation list as a scroll field of StoreNavigationDisplay tabs, one per
 * valid store event. updateInfo refreshes the shop's valid events and creates tabs only when there
 * are more events than existing tabs. It binds the first tabs to the events in order and hides the
 * rest, then sizes the scroll content. createNewElement instantiates a tab and stacks it below the
 * previous one.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreNavigationScrollAdder : UIScrollFieldAdder
{
    private DatabaseManager dbManager;
    private StoreDialog storeDialog;
    public Transform storeNavigationDisplayPrefab;
    /// <summary>
    /// Tab pool that only grows; surplus tabs are hidden, not destroyed, and reused on later
    /// refreshes.
    /// </summary>
    private List<Transform> items = new List<Transform>();
    
    public StoreNavigationScrollAdder()
	{
	}

	public void initializingAdder(StoreDialog storeDialog)
    {
		dbManager = DatabaseManager.getRuntime();
        this.storeDialog = storeDialog;
        base.initializingAdder();
    }

    public override void updateInfo()
    {
        dbManager.shop.refreshValidEventInfo();

        int showCount = dbManager.shop.validStoreEvents.Count;
        if (items.Count < showCount)
        {
            for (int i = items.Count; i < showCount; i++)
            {
                createNewElement(i);
            }
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (i < showCount)
            {
                items[i].GetComponent<StoreNavigationDisplay>().setEvent(dbManager.shop.validStoreEvents[i]);
                showAnItem(items[i]);
            }
            else
            {
                hideAnItem(items[i]);
            }
        }

        // Scroll position returns to the top on every refresh.
        content.transform.localPosition = Vector3.zero;
        content.width = scrollField.width;
        // Three or fewer tabs fit without scrolling, so the content simply matches the field
        // height.
        if (showCount <= 3)
        {
            content.height = scrollField.height;
        }
        else
        {
            // Height is top plus bottom padding plus each tab's height and margins, using the
            // first tab's height for all. With padding 0.1 each side, height 1 and margins 0.05
            // each side, five tabs give 0.2 + 5 + 0.5 = 5.7.
            content.height = padding.y + padding.w;
            content.height += items[0].GetComponent<UIComponent>().height * showCount;
            content.height += (margin.y + margin.w) * showCount;
        }
    }

    protected override void createNewElement(int i)
    {
        Transform element = Object.Instantiate(storeNavigationDisplayPrefab);
        element.GetComponent<StoreNavigationDisplay>().initialize(storeDialog);
        items.Add(element);
        content.addChild(element.GetComponent<UIIcon>());
        Vector3 localPos = new Vector3(0f, 0f, -0.1f);
        float w = element.GetComponent<UIComponent>().width;
        float h = element.GetComponent<UIComponent>().height;
        // i equals the current pool size, so items[i - 1] is the tab created just before this one.
        int index = i;

        localPos.x = padding.x + margin.x + w / 2.0f;
        if (index == 0)
        {
            // The first tab's center sits below the top padding and margin, e.g. padding.y 0.1,
            // margin.y 0.05 and height 1 give y = -0.65. Each later tab sits one height plus both
            // vertical margins lower, so the second lands at -1.75.
            localPos.y = -(padding.y + margin.y + h / 2.0f);
        }
        else
        {
            localPos.y = items[i - 1].localPosition.y;
            localPos.y -= h + margin.w + margin.y;
        }
        element.localPosition = localPos;
    }
}
