/*
 * Lays out reward icons in a scroll field, reusing item objects across updates. setRewards
 * replaces the reward list. updateInfo creates the missing items, fills and shows the first
 * rewards.Count of them, hides the rest and sizes the content. createNewElement places each new
 * item relative to items created before it, so items are created in index order.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorePromotionRewardInfoScrollAdder : UIScrollFieldAdder
{
    List<ItemInfoObject> rewards = new List<ItemInfoObject>();
    List<Transform> items = new List<Transform>();
    /// <summary>
    /// With one item per row, j is always 0 and k equals i, so the rewards form a single column.
    /// </summary>
    int itemInRow = 1;
    int totalPromotionRewardNum;
    public Transform rewardPrefab;

    public override void updateScrollFieldElements()
    {

    }

    public override void updateInfo()
    {
        content.transform.localPosition = Vector3.zero;

        if (items.Count < rewards.Count)
        {
            for (int i = items.Count; i < rewards.Count; i++)
            {
                createNewElement(i);
            }
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (i < rewards.Count)
            {
                items[i].GetComponent<PvEGiftDisplay>().setGift(rewards[i]);
                showAnItem(items[i]);
            }
            else
            {
                hideAnItem(items[i]);
            }
        }

        content.width = scrollField.width;

        // Up to four rewards, the content matches the field. Beyond that, height is the vertical
        // padding plus rows times (item height + vertical margins). For example, 6 rewards with
        // itemInRow 1 give 6 rows.
        if(rewards.Count <= 4)
        {
            content.height = scrollField.height;
        }
        else
        {
            content.height = padding.y + padding.w;
            // items[0] exists here because the loop above created at least rewards.Count items.
            content.height += items[0].GetComponent<UIComponent>().height * Mathf.Ceil((float)rewards.Count / (float)itemInRow);
            content.height += (margin.y + margin.w) * Mathf.Ceil((float)rewards.Count / (float)itemInRow);
        }
    }

    public void setRewards(ItemInfoObject[] gifts)
    {
        rewards.Clear();
        rewards.AddRange(gifts);
    }

    protected override void createNewElement(int i)
    {
        Transform newItem = GameObject.Instantiate(rewardPrefab);

        newItem.GetComponent<PvEGiftDisplay>().initialize ();

        // add reference to list
        items.Add(newItem);

        // add display object to UIField
        content.addChild(newItem.GetComponent<UIIcon>());

        Vector3 newPos = new Vector3(0, 0, -0.2f);

        float width = newItem.GetComponent<UIComponent>().width;
        float height = newItem.GetComponent<UIComponent>().height;

        int j = i % itemInRow;
        int k = i / itemInRow;

        // The first column is offset from the left padding by half an item width; later columns
        // step right from item i-1.
        if (j == 0)
        {
            newPos.x = padding.x + margin.x + width / 2f;
        }
        else
        {
            newPos.x = items[i - 1].localPosition.x;
            newPos.x += width + margin.z + margin.x;
        }

        // Row 0 sits below the top padding; later rows step down from the item itemInRow positions
        // earlier.
        if (k == 0)
        {
            newPos.y = -(padding.y + margin.y + height / 2f);
        }
        else
        {
            newPos.y = items[i - itemInRow].localPosition.y;
            newPos.y -= height + margin.w + margin.y;
        }

        newItem.localPosition = newPos;
    }
}
