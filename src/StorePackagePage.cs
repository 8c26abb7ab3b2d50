/*
 * Shows one limited-time package in the store: StorePageField calls initialize once, then setEvent
 * and updateInfo whenever shop data refreshes. setEvent pairs the dynamic record (start time,
 * finish counts) with the static event data found under the same id, and Update recomputes the
 * deadline every frame to drive the countdown and the buy button. A tap runs buyCashItem, which
 * waits on the StoreDialog's shared purchaser until onPurchaseFinish reports back, then grants
 * gifts[0] and raises the local counts.
 */
using UnityEngine;
using System.Collections;
using System;

public class StorePackagePage : UIIcon, IStorePage {
	private DatabaseManager dbManager;
	private StoreDialog storeDialog;

	[Header ("---- Component Handlers ---------------------------")]
	public UIIcon timeLeftPanel;
	public TextMeshEx timeLeft;
	public TextMeshEx timeLeftTitle;
	public UIIcon packageLeftPanel;
	public TextMeshEx packageLeft;
	public TextMeshEx packageLeftTitle;
	public UIButton buyButton;
	public SpriteRenderer storeBanner;

	private StorePackageTextScrollAdder storePackageTextScrollAdder;	
	private long activeTime;
	/// <summary>
	/// Used as the window length when holdingTime is -1; Update treats any deadline at or beyond it
	/// as unlimited.
	/// </summary>
	private const long noLimitTime = 32503687200000; // sometime in 3000 CE
	private StoreEventStaticInfoObject staticInfo;
	private StoreEventDynamicInfoObejct dynamicInfo;
	/// <summary>
	/// Blocks clickBuyBtn while a purchase is pending; both tap and press-end are wired to that
	/// handler.
	/// </summary>
	private bool isCheckingOrder = false;
	private int orderResult = 0;

	public void initialize(StoreDialog storeDialog) {
		dbManager = DatabaseManager.getRuntime();
		this.storeDialog = storeDialog;

		storePackageTextScrollAdder = 
			transform.Find("TextScrollField").GetComponent<StorePackageTextScrollAdder>();
		storePackageTextScrollAdder.initializingAdder();

		timeLeftTitle.setText(dbManager.localeString("dialogs", "store", "timeLeft"));
		buyButton.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "shop", "buy"));
		UIEventListener ToggleBtnEL = buyButton.GetComponent<UIEventListener>();
		ToggleBtnEL.OnTapDelegateList += clickBuyBtn;
		ToggleBtnEL.OnPressEndDelegateList += clickBuyBtn;

		hide();
	}

	public void setEvent(StoreEventDynamicInfoObejct dynamicInfo) {
		this.dynamicInfo = dynamicInfo;
		staticInfo = dbManager.shop.storeEventData[dynamicInfo.id];
		storePackageTextScrollAdder.setText(staticInfo);
	}

	void Update() {
		if (dynamicInfo == null || staticInfo == null) {
			return;
		}

		// A positive start time opens a window of holdingTime minutes, capped at endTime:
		// holdingTime 30 gives 30 * 60 * 1000 = 1,800,000 ms. Without a start time, endTime
		// applies until it passes, and 0 means expired.
		if (dynamicInfo.activeTime > 0) {
			long duration = (staticInfo.holdingTime == -1) ? noLimitTime : staticInfo.holdingTime * 60 * 1000;
			activeTime = dynamicInfo.activeTime + duration;
			if (staticInfo.endTime < activeTime) {
				activeTime = staticInfo.endTime;
			}
		} else if (DatabaseManager.now < staticInfo.endTime) {
			activeTime = staticInfo.endTime;
		} else {
			activeTime = 0;
		}

		// limit time
		if (activeTime >= noLimitTime) {
			timeLeft.setText(UILabel.getTimeLeftString(0));
			buyButton.enabled = checkLimit();
		} else if (DatabaseManager.now < activeTime){
			// Only more than one whole day shows a day count: 2.5 days reads "2 Days", while 1.5
			// days (t.Days == 1) uses the full time-left string.
			TimeSpan t = new TimeSpan((activeTime - DatabaseManager.now) * TimeSpan.TicksPerMillisecond);
			if (t.Days > 1) {
				timeLeft.setText(t.Days + " Days");
			} else 
				timeLeft.setText(UILabel.getTimeLeftString(activeTime - DatabaseManager.now));
			buyButton.enabled = checkLimit();
		} else {
			timeLeft.setText(UILabel.getTimeLeftString(0));
			buyButton.enabled = false;
		}
	}

	public void updateInfo() {
		if (staticInfo != null) {
			setLimit();
			buyButton.enabled = checkLimit();
		}

		StartCoroutine(staticInfo.fetchBannerImageToSprite(r => {
			storeBanner.sprite = r;
		}));
	}

	/// <summary>
	/// The global limit takes precedence; the label shows remaining/limit, so a limit of 100 with
	/// 40 finished reads "60/100".
	/// </summary>
	private void setLimit() {
		// global limit
		if (staticInfo.serverFinishLimit > 0) {
			packageLeftTitle.setText(dbManager.localeString("dialogs", "store", "globalLimit"));
			packageLeft.setText((staticInfo.serverFinishLimit - dynamicInfo.serverFinishCount) + "/" + staticInfo.serverFinishLimit);
		} else if (staticInfo.personalFinishLimit > 0) {
			packageLeftTitle.setText(dbManager.localeString("dialogs", "store", "personalLimit"));
			packageLeft.setText((staticInfo.personalFinishLimit - dynamicInfo.personalFinishCount) + "/" + staticInfo.personalFinishLimit);
		} else {
			packageLeftTitle.setText(dbManager.localeString("dialogs", "store", "globalLimit"));
			packageLeft.setText("--/--");
		}
	}

	/// <summary>
	/// With a global limit, both the global and the personal counts are compared to their limits;
	/// otherwise only the personal one is checked, and with no limit the package stays buyable.
	/// </summary>
	private bool checkLimit() {
		if (staticInfo == null) {
			// fail to load
			return false;
		}

		// global limit
		if (staticInfo.serverFinishLimit > 0) {
			if (dynamicInfo.serverFinishCount >= staticInfo.serverFinishLimit) {
				return false;
			}
			if (dynamicInfo.personalFinishCount >= staticInfo.personalFinishLimit) {
				return false;
			}
		} else if (staticInfo.personalFinishLimit > 0) {
			if (dynamicInfo.personalFinishCount >= staticInfo.personalFinishLimit) {
				return false;
			}
		}
		return true;
	}

    public void clickBuyBtn(GameObject go) {
        if (isCheckingOrder) {
			return;
        }
        StartCoroutine(buyCashItem());
    }

	private IEnumerator buyCashItem()
	{
        SystemDialog.showConnectingSplash();
        isCheckingOrder = true;

        // Subscribed before Buy; onPurchaseFinish removes itself, so each purchase holds one
        // subscription.
        storeDialog.purchaser.onPurchaseFinish += onPurchaseFinish;

        storeDialog.purchaser.Buy(staticInfo.id, staticInfo.itemId);
		while (isCheckingOrder)
		{
			yield return null;
		}

        SystemDialog.hideConnectingSplash();

        if (orderResult == (int)Purchaser.PurchaseResult.Success) {
            storeDialog.showStoreEventRewardInfo(staticInfo, 0, true);

            int peopleCreated = 0;
            // Every gift goes to the tribe; amounts of types 5001 to 5999 are also summed for the
            // convertPeople message, e.g. gifts of 3 and 2 give 5.
            for (int i=0; i < staticInfo.gifts[0].Length; i++) {
                staticInfo.gifts[0][i].addToTribe(dbManager.tribeInfo);
                if (staticInfo.gifts[0][i].type >= 5001 
                    && staticInfo.gifts[0][i].type <= 5999) {
                    peopleCreated += staticInfo.gifts[0][i].amount;
                }
            }

            if (peopleCreated > 0) {
                yield return StartCoroutine(SystemDialog.confirmDialog(
                    string.Format(dbManager.localeString("dialogs", "mail", "convertPeople"), peopleCreated),
                    string.Empty));
			}
			
			SystemDialog.showConnectingSplash(0.1f);
			// Seven-day tasks are reloaded before mission progress is reported: one deposit, plus
			// the cash item's amount rounded down.
			yield return StartCoroutine(dbManager.read7DayTasks(dbManager.missionCenter));
			SystemDialog.hideConnectingSplash();
			dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.depositCash, 1);
			dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedDepositSoulgem, 
			    Mathf.FloorToInt(dbManager.shop.cashItemList[staticInfo.itemId].amount));

            // Counts are raised locally so setLimit and Update reflect the purchase without
            // waiting for a reload.
            dynamicInfo.serverFinishCount++;
            dynamicInfo.personalFinishCount++;
            setLimit();
        } else if (orderResult == (int)Purchaser.PurchaseResult.UserCancelled) {
            yield return StartCoroutine(SystemDialog.confirmDialog(
                dbManager.localeString("dialogs", "purchase", "cancel"),
                string.Empty));
        } else {
            yield return StartCoroutine(SystemDialog.confirmDialog(
                dbManager.localeString("dialogs", "purchase", "fail"),
                string.Empty));
        }
    }

    /// <summary>
    /// Clearing isCheckingOrder lets buyCashItem's wait loop end on its next frame and read
    /// orderResult.
    /// </summary>
    public void onPurchaseFinish(Purchaser.PurchaseResult result) {
        storeDialog.purchaser.onPurchaseFinish -= onPurchaseFinish;
        isCheckingOrder = false;
        orderResult = (int)result;
    }
}
