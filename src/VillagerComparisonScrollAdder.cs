/*
 * Fills the horizontal scroll list of the comparison dialog with one card for each chosen
 * villager. checkData picks the villagers from the dialog's sorting option, and updateInfo creates
 * cards as needed, fills or hides them, shows a hint when the list is empty and sizes the content.
 * Cards are pooled: the list only grows, and spare cards are hidden instead of destroyed. The
 * villager count is polled so the list rebuilds when the tribe changes.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

public class VillagerComparisonScrollAdder : UIScrollFieldAdder
{
    private DatabaseManager dbManager;
    private VillagerComparisonDialog villagerComparisonDialog;
    private List<People> data = new List<People>();
    private List<Transform> items = new List<Transform>();

    public UILabel hint;
    public Transform villagerComparisonDisplay;

    private int prvVillagerCount;

    public void initialize(VillagerComparisonDialog villagerComparisonDialog)
    {
        dbManager = DatabaseManager.getRuntime();
        this.villagerComparisonDialog = villagerComparisonDialog;
        // Starting from the current count means the first poll does not trigger a rebuild on its
        // own.
        prvVillagerCount = dbManager.tribeInfo.people.Count;

        base.initializingAdder();
    }

    public override void updateScrollFieldElements()
    {
        // The list rebuilds only when the tribe's headcount changes; a change inside the tribe
        // that leaves the count the same is not picked up here.
        if (dbManager.tribeInfo.people.Count != prvVillagerCount)
        {
            updateInfo();
            prvVillagerCount = dbManager.tribeInfo.people.Count;
        }
    }

    public override void updateInfo()
    {
        checkData();
        // New cards are created only for indexes past the existing pool, so each card's position
        // is set once, when it is created.
        if (items.Count < data.Count)
        {
            int offset = items.Count;
            for (int i = offset; i < data.Count; i++)
            {
                createNewElement(i);
            }
        }

        if (data.Count > 0)
        {
            hint.hide();
        }
        else
        {
            // Option 0 with no villagers means nobody has the newcomer's housing type; a higher
            // option means the chosen house is empty.
            if (villagerComparisonDialog.sortingOption > 0)
            {
                hint.textEx = dbManager.localeString("dialogs", "villagerCompare", "emptyHouseHint");
            }
            else
            {
                hint.textEx = dbManager.localeString("dialogs", "villagerCompare", "noHint");
            }
            hint.show();
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (i < data.Count)
            {
                items[i].GetComponent<VillagerComparisonDisplay>().setData(data[i]);
                showAnItem(items[i]);
            }
            else
            {
                hideAnItem(items[i]);
            }
        }

        // Up to four cards fit in the visible field. Past that, the width is the outer padding
        // plus card width and side margins for each card: padding 10 and 10, width 100, margins 5
        // and 5, six cards gives 20 + 600 + 60 = 680.
        content.height = scrollField.height;
        if (data.Count <= 4)
        {
            content.width = scrollField.width;
        }
        else
        {
            content.width = ((padding.x + padding.z) + (items[0].GetComponent<VillagerComparisonDisplay>().width * data.Count)) + ((margin.x + margin.z) * data.Count);
        }
    }

    /// <summary>
    /// Option k &gt; 0 takes the villagers whose id is in the house sortingTargets[k - 1]. Option 0
    /// takes every villager whose livesIn matches the newcomer's. Either list is then sorted by
    /// ivTotal in ascending order.
    /// </summary>
    private void checkData()
    {
        data.Clear();
        if (villagerComparisonDialog.sortingOption > 0)
        {
            House metHouse = villagerComparisonDialog.sortingTargets[villagerComparisonDialog.sortingOption - 1];
            foreach (People p in dbManager.tribeInfo.people)
            {
                if (metHouse.peopleInHouse.Exists(x => x == p.id))
                {
                    data.Add(p);
                }
            }
        }
        else
        {
            foreach (People p in dbManager.tribeInfo.people)
            {
                if (p.livesIn == villagerComparisonDialog.newComer.data.livesIn)
                {
                    data.Add(p);
                }
            }
        }
        data.Sort(delegate(People x, People y)
        {
            return x.ivTotal.CompareTo(y.ivTotal);
        });
    }

    /// <summary>
    /// Each card sits at a fixed y and z. Its x is the previous card's x plus one card width and
    /// both margins, and the first card starts at padding.x + margin.x. With padding.x 10, margins
    /// 5 and 5 and width 100, the cards sit at 15, 125, 235.
    /// </summary>
    protected override void createNewElement(int i)
    {
        Transform newItem = Instantiate(villagerComparisonDisplay);
        newItem.GetComponent<VillagerComparisonDisplay>().initialize(villagerComparisonDialog);
        items.Add(newItem);
        content.addChild(newItem.GetComponent<UIIcon>());

        // Set item's position
        Vector3 position = new Vector3(0, -padding.y - margin.y, -0.1f);
        float itemWidth = newItem.GetComponent<VillagerComparisonDisplay>().width;

        int index = i;
        if (index == 0)
        {
            position.x = padding.x + margin.x; // the first item
        }
        else
        {
            position.x = items[i - 1].localPosition.x;
            position.x += itemWidth + margin.z + margin.x;
        }
        position.y = -(padding.y + margin.y);

        newItem.localPosition = position;
    }
}
