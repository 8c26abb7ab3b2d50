/*
 * One tab in the store's navigation list, bound to a store event through setEvent. It shows the
 * event title and icon, plus a level badge drawn from digit sprites for level packages. A "hot"
 * badge marks events that started within the last ten days, and the two hot icons alternate every
 * 0.2 seconds. A frame dims the tab when it isn't the selected event, and pressing the tab asks
 * the store dialog to select it. setEvent must run before the tab is shown, since show, Update and
 * pressed read the event data.
 */
using UnityEngine;

public class StoreNavigationDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private StoreDialog storeDialog;
    private TextMeshEx title;
    private UIIcon unchooseFrame;
    private UIIcon hotBG;
    private UIIcon hotIcon1;
    private UIIcon hotIcon2;
    private UIIcon lv;
    private UIIcon lvTens;
    private UIIcon lvDigit;
    private UIIcon lv1Digit;
    /// <summary>
    /// Resource path of the digit sprite sheet; frames are fetched by their digit as a string, such
    /// as "7".
    /// </summary>
    private string numberPath = "UI/StoreDialog/Textures/LV_Number";
    private SpriteSheet numbers;
    /// <summary>
    /// Length of the hot window in milliseconds, set to ten days in initialize.
    /// </summary>
    private long hotInterval;
    private float aniPeriod = 0.2f;
    /// <summary>
    /// Which of the two hot icons is up next; it flips every period even while the hot badge is
    /// hidden.
    /// </summary>
    private bool aniControl;
    private float aniTimer;
	private StoreEventStaticInfoObject staticInfo;
	private StoreEventDynamicInfoObejct dynamicInfo;

	public void initialize(StoreDialog dialog)
    {
		dbManager = DatabaseManager.getRuntime();
		storeDialog = dialog;

        numbers = new SpriteSheet(numberPath);
        title = transform.Find("Title").GetComponent<TextMeshEx>();
        unchooseFrame = transform.Find("UnchooseFrame").GetComponent<UIIcon>();
        unchooseFrame.hide();
        hotBG = transform.Find("HotBG").GetComponent<UIIcon>();
        hotIcon1 = hotBG.transform.Find("Hot1").GetComponent<UIIcon>();
        hotIcon2 = hotBG.transform.Find("Hot2").GetComponent<UIIcon>();
        hotBG.hide();
        lv = transform.Find("LV").GetComponent<UIIcon>();
        lvTens = lv.transform.Find("Tens").GetComponent<UIIcon>();
        lvDigit = lvTens.transform.Find("Digit").GetComponent<UIIcon>();
        lv1Digit = lv.transform.Find("Digit").GetComponent<UIIcon>();
        lv.hide();
        hotInterval = 10 * DatabaseManager.millisecondsPerDay;
        // The timer starts at a full period so the first icon swap happens 0.2 seconds after the
        // tab appears.
        aniTimer = aniPeriod;

        UIEventListener listener = GetComponent<UIEventListener>();
        listener.OnTapDelegateList += pressed;
        listener.OnPressEndDelegateList += pressed;
    }

    public void setEvent(StoreEventDynamicInfoObejct dynamicInfo)
    {
        this.dynamicInfo = dynamicInfo;
        this.staticInfo = dbManager.shop.storeEventData[dynamicInfo.id];
        updateInfo();
    }

    public void updateInfo()
    {
        title.setText(staticInfo.title);
        setIcon();
    }

    private void Update()
    {
        if (!isHiding())
        {
            // Recomputed every frame, so the frame follows selection changes without the dialog
            // notifying each tab.
            if (storeDialog.selectedEventId == staticInfo.id)
            {
                unchooseFrame.hide();
            }
            else
            {
                unchooseFrame.show();
            }

            aniTimer -= Time.deltaTime;
            // Counts down by frame time and swaps icons once it goes below zero. The timer then
            // resets to the full period rather than carrying the overshoot.
            if (aniTimer < 0)
            {
                if (aniControl)
                {
                    if (!hotBG.isHiding())
                    {
                        hotIcon1.show();
                        hotIcon2.hide();
                    }
                    aniControl = false;
                }
                else
                {
                    if (!hotBG.isHiding())
                    {
                        hotIcon1.hide();
                        hotIcon2.show();
                    }
                    aniControl = true;
                }
                aniTimer = aniPeriod;
            }
        }
    }

    public override void show()
    {
        // The hot state depends on the current time, so it is recomputed each time the tab is
        // shown.
        setHint();
        base.show();
    }

    public override void hide()
    {
        hotBG.hide();
        lv.hide();
        base.hide();
    }

    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
    {
        // Child icons that are shown and hidden on their own get the same cutoff settings as the
        // tab itself.
        unchooseFrame.setCutoff(_cutoff, _cutoffArea);
        hotBG.setCutoff(_cutoff, _cutoffArea);
        lv.setCutoff(_cutoff, _cutoffArea);
        base.setCutoff(_cutoff, _cutoffArea);
    }

    public void pressed(GameObject go)
    {
        storeDialog.selectEvent(staticInfo);
    }

    public void setIcon()
    {
        // The icon id is padded to two digits, e.g. iconId 7 loads StoreTab_07. If no sprite is
        // found, the current sprite is kept.
        Sprite icon = Resources.Load<Sprite>("UI/StoreDialog/Textures/StoreTab_" + staticInfo.iconId.ToString("00"));
        if (icon != null)
        {
            transform.GetComponent<SpriteRenderer>().sprite = icon;
        }
        setHint();
        // The level badge appears only for the level package group with a required level above
        // zero.
        if (staticInfo.groupId == Shop.levelPackageGroup && staticInfo.requiredLevel > 0)
        {
            lv.show();
            // Two-digit levels use the tens and digit sprites, e.g. level 23 shows "2" and "3".
            // Levels 1 to 9 use the single-digit sprite and hide the tens sprite along with its
            // child digit.
            if (staticInfo.requiredLevel > 9)
            {
                lv1Digit.hide();
                lvTens.GetComponent<SpriteRenderer>().sprite = numbers.get("" + (staticInfo.requiredLevel / 10));
                lvDigit.GetComponent<SpriteRenderer>().sprite = numbers.get("" + (staticInfo.requiredLevel % 10));
            }
            else
            {
                lv1Digit.GetComponent<SpriteRenderer>().sprite = numbers.get("" + staticInfo.requiredLevel);
                lvTens.hide();
            }
        }
        else
        {
            lv.hide();
        }
    }

    public void setHint()
    {
        hotBG.hide();
        // Events with groupId 8 never get the hot badge.
        if (staticInfo.groupId != 8)
        {
            // A positive dynamic activeTime takes precedence over the static start time. For
            // example, an activeTime four days ago is inside the ten-day window and shows the
            // badge, while one eleven days ago does not.
            if (dynamicInfo.activeTime > 0)
            {
                if (dynamicInfo.activeTime < DatabaseManager.now && DatabaseManager.now < dynamicInfo.activeTime + hotInterval)
                {
                    hotBG.show();
                }
            }
            else
            {
                if (staticInfo.startTime < DatabaseManager.now && DatabaseManager.now < staticInfo.startTime + hotInterval)
                {
                    hotBG.show();
                }
            }
        }
    }
}
