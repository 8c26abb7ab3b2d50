/*
 * Fills a scrolling grid with backpack items whose amount is positive and whose type lies strictly
 * between 3003 and 3510. Each updateInfo rebuilds the filtered list, creates display elements only
 * when more are needed, assigns items to them in order, hides surplus elements and resizes the
 * content area. New elements are laid out in rows of itemInRow columns, positioned from their
 * neighbours, and their drag start goes to the parent BattleItemSelectDialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleItemScrollFieldAdder : UIScrollFieldAdder 
{
    private DatabaseManager dbManager;
    /// <summary>
    /// Taken from the parent transform, which must carry a BattleItemSelectDialog before
    /// initializingAdder runs.
    /// </summary>
    BattleItemSelectDialog battleItemDialog;

    public Transform backpackItemDisplayPrefab;
    public int itemInRow = 7;

    List<ItemInfoObject> backpackList = new List<ItemInfoObject>();
    /// <summary>
    /// Display elements are reused across updates; the list only grows, and the element at index i
    /// shows backpackList[i].
    /// </summary>
    List<Transform> items = new List<Transform>();

    public override void initializingAdder()
    {
        dbManager = DatabaseManager.getRuntime();

        battleItemDialog = transform.parent.GetComponent<BattleItemSelectDialog>();

        base.initializingAdder();
    }

    public override void updateScrollFieldElements()
    { }

    public override void updateInfo()
    {
        getItemList();

        if (items.Count < backpackList.Count)
        {
            // Elements are created in index order because createNewElement positions each one from
            // elements with lower indexes.
            for (int i = items.Count; i < backpackList.Count; i++)
            {
                createNewElement(i);
            }
        }

        for (int i = 0; i < items.Count; i ++)
        {
            if (i < backpackList.Count)
            {
                items[i].GetComponent<ItemDisplay>().setItem(backpackList[i]);
                showAnItem(items[i]);
            }
            else
            {
                hideAnItem(items[i]);
            }
        }

        content.width = scrollField.width;

        // Up to 14 items, which is two rows at the default of 7, the content simply matches the
        // field's height.
        if (backpackList.Count <= 14)
        {
            content.height = scrollField.height;
        }
        else
        {
            // The height is vertical padding plus, per row, the item height and vertical margins,
            // plus one extra item height. For example, 15 items at 7 per row give 3 rows.
            content.height = padding.y + padding.w;
            content.height += items[0].GetComponent<UIComponent>().height * Mathf.Ceil((float)backpackList.Count / (float)itemInRow);
            content.height += (margin.y + margin.w)* Mathf.Ceil((float)backpackList.Count / (float)itemInRow);
            content.height += items[0].GetComponent<UIComponent>().height;
        }
    }

    void getItemList()
    {
        backpackList.Clear();

        foreach (ItemInfoObject tmp in dbManager.tribeInfo.backpack)
        {
            if (tmp.amount <= 0)
            {
                continue;
            }

            // Both bounds are exclusive, so types 3003 and 3510 themselves are left out.
            if (3003 < tmp.type && tmp.type < 3510)
            {
                backpackList.Add(tmp);
            }
        }
    }

    protected override void createNewElement(int i)
    {
        Transform go = Object.Instantiate(backpackItemDisplayPrefab);
        go.GetComponent<ItemDisplay>().initialize(true, false);
        go.GetComponent<UIEventListener>().OnDragStartDelegateList += battleItemDialog.startDrag;
        items.Add(go);

        content.addChild(go.GetComponent<UIIcon>());

        Vector3 posTemp = new Vector3(0, 0, -0.1f);

        float width = go.GetComponent<UIComponent>().width;
        float height = go.GetComponent<UIComponent>().height;

        // indexRow is the position within a row and indexColumn is the row number. With 7 per row,
        // i = 9 gives indexRow 2 and indexColumn 1.
        int indexRow = i % itemInRow;
        int indexColumn = i / itemInRow;

        if (indexRow == 0)
        {
            posTemp.x = padding.x + margin.x + width / 2;
        }
        else
        {
            // The x position is offset from the element to the left, so spacing is item width plus
            // both horizontal margins.
            posTemp.x = items[i - 1].localPosition.x;
            posTemp.x += width + margin.z + margin.x;
        }

        if (indexColumn == 0)
        {
            posTemp.y = 0 - (padding.y + margin.y + height / 2);
        }
        else
        {
            // The y position is offset from the element directly above, one full row earlier.
            posTemp.y = items[i - itemInRow].localPosition.y;
            posTemp.y -= height + margin.w + margin.y;
        }

        go.localPosition = posTemp;
    }
}
