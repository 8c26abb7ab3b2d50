/*
 * Fills the dialog's mission scroll field with one TimeLimitedMissionDisplay per mission of the
 * focused category. It reuses rows it has already created, hides spares, stacks rows from the top
 * and sizes the content to fit. The dialog calls initializingAdder with itself once, then
 * updateInfo after each refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TimeLimitedMissionScrollAdder : UIScrollFieldAdder
{
    public TimeLimitedMissionDisplay missionDisplayPrefab;

    private TimeLimitedMissionDialog missionDialog;
    private List<MissionDynamicInfoObject> missionList = new List<MissionDynamicInfoObject>();
    /// <summary>
    /// Row pool. It only grows, and rows past the mission count are hidden.
    /// </summary>
    private List<TimeLimitedMissionDisplay> items = new List<TimeLimitedMissionDisplay>();

    public void initializingAdder(TimeLimitedMissionDialog timeLimitedMissionDialog)
    {
        missionDialog = timeLimitedMissionDialog;
        initializingAdder();
    }

    public override void updateScrollFieldElements()
    {
    }

    public override void updateInfo()
    {
        // With no focused category an empty list is used, so every row is hidden.
        if (missionDialog.categorySelectionFocus == -1) {
			missionList = new List<MissionDynamicInfoObject>();
		} else {
			missionList = missionDialog.missions[missionDialog.categorySelectionFocus];
		}

        if (items.Count < missionList.Count)
        {
            // Only the shortfall is created, appended in index order.
            for (int i = items.Count; i < missionList.Count; i++)
            {
                createNewElement(i);
            }
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (i < missionList.Count)
            {
                items[i].setMissionData(missionList[i]);

                // x and z are fixed for every row; only y is computed.
                Vector3 itemOffset = new Vector3(0.02f, 0.0f, -0.1f);

                // The first row sits below the top padding and margin. Each later row goes below
                // the one before it by that row's height plus both vertical margins.
                if (i == 0)
                {
                    itemOffset.y = -(padding.y + margin.y);
                }
                else
                {
                    itemOffset.y = items[i - 1].transform.localPosition.y;
                    itemOffset.y -= (items[i - 1].GetComponent<UIComponent>().height + margin.w + margin.y);
                }

                items[i].transform.localPosition = itemOffset;

                items[i].show();
                showAnItem(items[i].transform);
            }
            else
            {
                items[i].hide();
                hideAnItem(items[i].transform);
            }
        }

        // The content is moved back to the top on every update, which resets the scroll position.
        content.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        content.width = scrollField.width;

        //Resize content's height
        content.height = padding.y + padding.w;
        // Each row adds its own height. With padding 0.1 and 0.1, rows of height 1,
        // margins 0.05 and 0.05 and 3 missions, the height is 0.2 + 3 + 0.3 = 3.5.
        for (int i = 0; i < missionList.Count; i++)
            content.height += items[i].GetComponent<UIComponent>().height;
        content.height += (margin.y + margin.w) * missionList.Count;

        // The content is never shorter than the field.
        if (content.height < scrollField.height)
        {
            content.height = scrollField.height;
        }

    }

    /// <summary>
    /// The index is not used; each new row goes to the end of the pool.
    /// </summary>
    protected override void createNewElement(int i)
    {
        GameObject newDisplayObj = Instantiate(missionDisplayPrefab.gameObject);
        TimeLimitedMissionDisplay newMissionDisplay = newDisplayObj.GetComponent<TimeLimitedMissionDisplay>();
        newMissionDisplay.initialize(missionDialog);
        items.Add(newMissionDisplay);
        content.addChild(newMissionDisplay.GetComponent<UIIcon>());
    }

}
