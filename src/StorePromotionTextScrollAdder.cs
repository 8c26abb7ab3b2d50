/*
 * Shows one promotion's text in a scroll field and sizes the content to fit. When getReward is
 * true, setText picks a localized completion message by event type; otherwise it shows the event
 * description. The content height is the vertical padding plus the rendered text height, but never
 * less than the field height.
 */
using UnityEngine;

public class StorePromotionTextScrollAdder : UIScrollFieldAdder
{
    DatabaseManager dbManager;
    TextMeshEx text;

    public override void initializingAdder()
    {
        dbManager = DatabaseManager.getRuntime();
        text = transform.Find("Content/Hint").GetComponent<TextMeshEx>();

        base.initializingAdder();
    }

    public void setText(StoreEventStaticInfoObject storeEventStaticInfoObject, int rewardID, bool getReward)
    {
        if (getReward)
        {
            // Types 1 and 4 format the title and the condition at rewardID; types 2 and 3 use only
            // the title; any other type falls back to the description.
            if (storeEventStaticInfoObject.type == 1)
            {
                text.setText(string.Format(dbManager.localeString("dialogs", "storePromotions", "finishAccumulatedRefill"), storeEventStaticInfoObject.title, storeEventStaticInfoObject.condictions[rewardID]));
            }
            else if (storeEventStaticInfoObject.type == 2 || storeEventStaticInfoObject.type == 3)
            {
                text.setText(string.Format(dbManager.localeString("dialogs", "storePromotions", "finishSingleRefill"), storeEventStaticInfoObject.title));
            }
            else if (storeEventStaticInfoObject.type == 4)
            {
                text.setText(string.Format(dbManager.localeString("dialogs", "storePromotions", "finishAccumulatedSpending"), storeEventStaticInfoObject.title, storeEventStaticInfoObject.condictions[rewardID]));
            }
            else
            {
                text.setText(storeEventStaticInfoObject.desc);
            }
        }
        else
        {
            text.setText(storeEventStaticInfoObject.desc);
        }

        content.width = scrollField.width;
        // The renderer bounds are read after setText, so the height reflects the new text.
        content.height = padding.y + padding.w + text.renderer.bounds.size.y;

        // Short text still fills the field, so content height is never below the visible area.
        if (content.height < scrollField.height)
        {
            content.height = scrollField.height;
        }
    }
}
