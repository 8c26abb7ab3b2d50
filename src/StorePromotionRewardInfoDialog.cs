/*
 * Modal dialog listing the gifts for one reward of a store event. open stores the event, reward
 * index and getReward flag, then shows the dialog; show fills it through updateInfo before the
 * base call. It then waits frame by frame until cancel or confirm sets result to 1, and hides the
 * dialog, so callers can yield on open to wait for it to close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StorePromotionRewardInfoDialog : UIDialog {
	private DatabaseManager dbManager;
	private StorePromotionRewardInfoScrollAdder storePromotionRewardInfoScrollAdder;	
	private StorePromotionTextScrollAdder storePromotionTextScrollAdder;	
	private TextMeshEx title;
	private UIIcon getRewardPage;
	private UIButton confirmBtn;

	private StoreEventStaticInfoObject storeEventStaticInfoObject;
	private int rewardID;
	private bool getReward;
	/// <summary>
	/// Reset to -1 on each open, so an earlier exit cannot end a new one.
	/// </summary>
	private int result;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();

		storePromotionRewardInfoScrollAdder = 
				transform.Find("RewardScrollField").GetComponent<StorePromotionRewardInfoScrollAdder>();
		storePromotionRewardInfoScrollAdder.initializingAdder();
		storePromotionTextScrollAdder = 
				transform.Find("TextScrollField").GetComponent<StorePromotionTextScrollAdder>();
		storePromotionTextScrollAdder.initializingAdder();
		title = transform.Find("Title/Label").GetComponent<TextMeshEx>();
		getRewardPage = transform.Find("GetRewardPage").GetComponent<UIIcon>();
		confirmBtn = transform.Find("ConfirmBtn").GetComponent<UIButton>();
		confirmBtn.transform.Find("Label")
				.GetComponent<TextMeshEx>()
				.setText(dbManager.localeString("dialogs", "confirm"));

		UIEventListener cancelEL = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		cancelEL.OnTapDelegateList += onExit;
		cancelEL.OnPressEndDelegateList += onExit;
		UIEventListener confirmEL = confirmBtn.GetComponent<UIEventListener>();
		confirmEL.OnTapDelegateList += onExit;
		confirmEL.OnPressEndDelegateList += onExit;

		UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());

		hide();
	}

	private void updateInfo() {
		storePromotionRewardInfoScrollAdder.setRewards(storeEventStaticInfoObject.gifts[rewardID]);
		storePromotionRewardInfoScrollAdder.updateInfo();

		storePromotionTextScrollAdder.setText(storeEventStaticInfoObject, rewardID, getReward);
		// With getReward true, the title announces the reward and the confirm page shows.
		// Otherwise the title depends on type: types 1 and 4 format condictions[rewardID] into
		// their locale strings, and all other types use the event title.
		if (getReward) {
			title.setText(dbManager.localeString("dialogs", "storePromotions", "getRewardTitle"));
			getRewardPage.show();
			confirmBtn.show();
		} else {
			switch (storeEventStaticInfoObject.type) {
			case 1:
				title.setText(string.Format(dbManager.localeString("dialogs", "storePromotions", "accumulatedRefill"), storeEventStaticInfoObject.condictions[rewardID]));
				break;
			case 2:
			case 3:
				title.setText(storeEventStaticInfoObject.title);
				break;
			case 4:
				title.setText(string.Format(dbManager.localeString("dialogs", "storePromotions", "accumulatedSpending"), storeEventStaticInfoObject.condictions[rewardID]));
				break;
			default:
				title.setText(storeEventStaticInfoObject.title);
				break;
			}
			getRewardPage.hide();
			confirmBtn.hide();
		}
	}

	public IEnumerator open(StoreEventStaticInfoObject storeEventStaticInfoObject, int rewardID, bool getReward) {
		this.storeEventStaticInfoObject = storeEventStaticInfoObject;
		this.rewardID = rewardID;
		this.getReward = getReward;
		result = -1;
		show();
		gameObject.AddComponent<BouncyEffect>().begin();
		SFXspeaker.play(gameObject, "SE_Fuse");
		while (true) {
			if (result == 1) {
				break;
			}
			yield return null;
		}
		close();
	}

	public override void show() {
		updateInfo();
		base.show();
	}

	public void close() {
		hide();
	}

	/// <summary>
	/// The reward page and confirm button are hidden as well, so each open starts with them hidden
	/// until updateInfo shows them.
	/// </summary>
	public override void hide() {
		getRewardPage.hide();
		confirmBtn.hide();
		base.hide();
	}

	/// <summary>
	/// Shared by cancel and confirm on both tap and press-end; it only sets result, and open does
	/// the closing.
	/// </summary>
	public void onExit(GameObject go) {
		result = 1;
	}
}
