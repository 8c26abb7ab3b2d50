/*
 * Shows one deposit promotion as a collapsible panel. setPromotionInfo stores the static event
 * data, and updateInfo looks up the matching dynamic record in shop.storeEvents by id. For types 1
 * and 4, updateInfo fills in the amounts, lays out one reward box per entry in condictions, and
 * moves the progress bar and its marker. Reward boxes write lastGotRewardNum while they are laid
 * out, and checkProgressSituation reads it right after, so getPromotionRewardBox must run first.
 * The buttons hand off to StoreDialog to open the reward info dialog or to leave the store.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorePromotionDisplay : UIIcon {
	private DatabaseManager dbManager;
	private StoreDialog storeDialog;

	public UIButton goToSoulStoneShopButton;
	public TextMeshEx goToSoulStoneShopLabel;
	public UIButton checkRewardButton;
	public TextMeshEx checkRewardButtonLabel;
	public UIButton cancelButton;
	public UILabel mainTitle;
	public TextMeshEx mainTitleLabel;
	public UILabel subTitle;
	public TextMeshEx subTitleLabel;
	public UILabel hint;
	public UILabel currentSoulNum;
	public TextMeshEx currentSoulNumLabel;
	public UILabel lastRequireSoulNum;
	public TextMeshEx lastRequireSoulNumLabel;
	public UIIcon promotionProgress;
	public HealthBar promotionProgressBar;
	public UIIcon eventPromotion;
	public SpriteRenderer eventBgPromotion;
	public UIIcon eventBgDark;
	public Transform currentProgressPointHint;
	public UIIcon currentProgressPoint;

	private StoreEventDynamicInfoObejct storeEvent;
	private StoreEventStaticInfoObject storeEventData;
	/// <summary>
	/// Index of the condition that progress is measured from;
	/// StorePromotionRewardBoxDisplay.setRewardBox writes it, and it keeps its previous value when
	/// no box does.
	/// </summary>
	public int lastGotRewardNum = 0;

	public Transform rewardBoxPrefab;
	/// <summary>
	/// Pool of reward boxes; it only grows, and entries beyond the current condictions length are
	/// hidden rather than destroyed.
	/// </summary>
	private List<Transform> items = new List<Transform>();
	private enum PromotionInfoPages {
		poster,
		detail
	};
	/// <summary>
	/// Names the state that showPromotionInfo applies next: on poster it expands the panel and
	/// stores detail, and on detail it collapses the panel and stores poster.
	/// </summary>
	private PromotionInfoPages promotionpage;

	public void initialize() {
		dbManager = DatabaseManager.getRuntime();
		storeDialog = GameObject.Find("StoreDialog").GetComponent<StoreDialog>();
		goToSoulStoneShopLabel.setText(dbManager.localeString("dialogs", "storePromotions", "goToSoulStoneShop"));
		hint.transform.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "storePromotions", "checkRewardHint"));
		checkRewardButtonLabel.setText(dbManager.localeString("dialogs", "storePromotions", "checkRewardTitle"));

		promotionProgressBar.initialize();

		// A tap on the panel itself expands it, and cancel collapses it, both through the same
		// toggle.
		UIEventListener mainEL = GetComponent<UIEventListener>();
		mainEL.OnTapDelegateList += switchPromotionInfo;
		mainEL.OnPressEndDelegateList += switchPromotionInfo;
		UIEventListener cancelEL = cancelButton.transform.GetComponent<UIEventListener>();
		cancelEL.OnTapDelegateList += switchPromotionInfo;
		cancelEL.OnPressEndDelegateList += switchPromotionInfo;
		UIEventListener toStoreEL = goToSoulStoneShopButton.transform.GetComponent<UIEventListener>();
		toStoreEL.OnTapDelegateList += goToSoulStoneShop;
		toStoreEL.OnPressEndDelegateList += goToSoulStoneShop;
		UIEventListener checkRewardEL = checkRewardButton.transform.GetComponent<UIEventListener>();
		checkRewardEL.OnTapDelegateList += checkPromotionReward;
		checkRewardEL.OnPressEndDelegateList += checkPromotionReward;

		hide();
	}

	private void updateInfo() {
		storeEvent = null;
		foreach (var aStoreEvent in dbManager.shop.storeEvents) {
			if (aStoreEvent.id == storeEventData.id) {
				storeEvent = aStoreEvent;
				break;
			}
		}

		// Without a matching dynamic record, nothing is updated and the panel is not toggled.
		if (storeEvent == null) {
			return;
		}
		
		mainTitleLabel.setText(storeEventData.title);
		subTitleLabel.setText(storeEventData.subtitle);
        if (storeEventData.type == 1 
            || storeEventData.type == 4) {
			currentSoulNumLabel.setText(string.Format("= <color=#D89FFFFF>{0}</color> ", storeEvent.amount));
			lastRequireSoulNumLabel.setText(string.Format("<color=#D89FFFFF>Max</color> = <color=#D89FFFFF>{0}</color>", storeEventData.condictions[storeEventData.condictions.Length - 1]));
			getPromotionRewardBox();
			// nowSituation is a fraction from 0 to 1; the marker's x is the Health bar width times
			// that fraction times 2, the same scale setRewardBox uses, so the marker lines up with
			// the boxes.
			float nowSituation = checkProgressSituation();
			promotionProgressBar.setHPimmed(nowSituation);
			Vector3 localPosition = new Vector3(0, 0.234f, -0.2f);
			localPosition.x += currentProgressPointHint.transform.parent.Find("Health").GetComponent<UIIcon>().width * nowSituation * 2;
			currentProgressPointHint.localPosition = localPosition;
		}
		showPromotionInfo();
	}

	public void setPromotionInfo(StoreEventStaticInfoObject storeEventData) {
		this.storeEventData = storeEventData;
		updateInfo();
	}

	private void showPromotionInfo() {
		switch (promotionpage) {
		case PromotionInfoPages.poster:
			mainTitle.show();
			subTitle.show();
			cancelButton.show();
			goToSoulStoneShopButton.show();
			eventBgDark.show();
            if (storeEventData.type == 1
                || storeEventData.type == 4) {
				mainTitle.transform.localPosition = new Vector3(0f, 0.93f, -0.2f);
				subTitle.transform.localPosition = new Vector3(0f, 0.54f, -0.2f);
				goToSoulStoneShopButton.transform.localPosition = new Vector3(-0.002f, -1.091f, -1.3f);
				hint.show();
				currentSoulNum.show();
				lastRequireSoulNum.show();
				promotionProgress.show();
				currentProgressPoint.show();
				checkRewardButton.hide();
			} else {
				mainTitle.transform.localPosition = new Vector3(0f, 0.11f, -0.2f);
				subTitle.transform.localPosition = new Vector3(0f, -0.28f, -0.2f);
				goToSoulStoneShopButton.transform.localPosition = new Vector3(0.65f, -1.043f, -1.3f);
				checkRewardButton.transform.localPosition = new Vector3(-0.65f, -1.043f, -1.3f);
				hint.hide();
				currentSoulNum.hide();
				lastRequireSoulNum.hide();
				promotionProgress.hide();
				currentProgressPoint.hide();
				checkRewardButton.show();
			}
			// While expanded, the panel's collider is off, so tapping the panel no longer toggles
			// it and only cancel collapses it; the analytics event fires on every expansion.
			GetComponent<Collider2D>().enabled = false;
			promotionpage = PromotionInfoPages.detail;
            AnalyticsManager.depositEvent(storeEventData.id.ToString()); 
			break;
		case PromotionInfoPages.detail:
			mainTitle.hide();
			subTitle.hide();
			hint.hide();
			cancelButton.hide();
			goToSoulStoneShopButton.hide();
			checkRewardButton.hide();
			currentSoulNum.hide();
			lastRequireSoulNum.hide();
			promotionProgress.hide();
			eventBgDark.hide();
			currentProgressPoint.hide();
			GetComponent<Collider2D>().enabled = true;
			promotionpage = PromotionInfoPages.poster;
			break;
		}
	}

	private void getPromotionRewardBox() {
		if (items.Count < storeEventData.condictions.Length) {
			for (int i = items.Count; i < storeEventData.condictions.Length; i ++) {
				createNewElement(i);
			}
		}
		for (int i = 0; i < items.Count; i++) {
			if (i < storeEventData.condictions.Length) {
				items[i].GetComponent<StorePromotionRewardBoxDisplay>().setRewardBox(storeEventData, storeEvent);
				showAnItem(items[i]);
			} else {
				hideAnItem(items[i]);
			}
		}
	}

	protected void createNewElement(int i) {
		Transform newRewardBox = Instantiate(rewardBoxPrefab);
		newRewardBox.GetComponent<StorePromotionRewardBoxDisplay>().initialize(i, this);
		items.Add(newRewardBox);
		promotionProgressBar.transform.GetComponent<UIIcon>().addChild(newRewardBox.GetComponent<UIIcon>());
		// Odd-indexed boxes get their label's local y mirrored, so labels alternate between the
		// two sides of the box's origin.
		if (i % 2 != 0) {
			Vector3 newRewardBoxRetextLocation = newRewardBox.Find("Label").localPosition;
			newRewardBoxRetextLocation.y = -newRewardBoxRetextLocation.y;
			newRewardBox.Find("Label").localPosition = newRewardBoxRetextLocation;
		}
	}

	/// <summary>
	/// Boxes stay in the hierarchy: hidden ones are pushed to z 50, and shown ones are brought back
	/// to -0.3.
	/// </summary>
	protected void hideAnItem(Transform i) {
		Vector3 position = i.localPosition;
		position.z = 50;
		i.localPosition = position;
	}

	protected void showAnItem(Transform i) {
		Vector3 position = i.localPosition;
		position.z = -0.3f;
		i.localPosition = position;
	}

	/// <summary>
	/// Maps storeEvent.amount to a bar fraction in which box i sits at (i + 1) / n. Before the
	/// first condition is met, the fraction is amount / condictions[0] / n; after that it is
	/// (lastGotRewardNum + 1 + the share of the gap to the next condition) / n. With condictions
	/// [100, 300, 600], amount 50 gives 50/100/3 ≈ 0.17, amount 200 gives (1 + 100/200)/3 = 0.5,
	/// and amount 400 gives (2 + 100/300)/3 ≈ 0.78.
	/// </summary>
	private float checkProgressSituation() {
		// With every condition reached no box records an index, and the bar is full.
		if (storeEvent.amount >= storeEventData.condictions[storeEventData.condictions.Length - 1]) {
			return 1f;
		}
		int prevRewardNum = lastGotRewardNum + 1;
		int lastRequirdNum = (lastGotRewardNum > 0) ? lastGotRewardNum : 0;
		int nextRequirdNum = 0;
		if (lastRequirdNum == 0) {
			if (storeEvent.amount < storeEventData.condictions[lastGotRewardNum]) {
				nextRequirdNum = 0;
				return ((float)storeEvent.amount / (float)storeEventData.condictions[nextRequirdNum] * ((float)1 / (storeEventData.condictions.Length)));
			} else {
				nextRequirdNum = lastGotRewardNum + 1;
			}
		} else {
			nextRequirdNum = lastGotRewardNum + 1;
		}
		return ((prevRewardNum + ((float)(storeEvent.amount - storeEventData.condictions[lastRequirdNum])) / (float)(storeEventData.condictions[nextRequirdNum] - storeEventData.condictions[lastRequirdNum])) 
		        * ((float)1 / (storeEventData.condictions.Length)));
	}

	/// <summary>
	/// Setting detail first makes updateInfo's toggle collapse the panel, so the panel always opens
	/// collapsed.
	/// </summary>
	public override void show() {
		promotionpage = PromotionInfoPages.detail;
		updateInfo();
		base.show();
	}

	public override void hide() {
		mainTitle.hide();
		subTitle.hide();
		hint.hide();
		cancelButton.hide();
		goToSoulStoneShopButton.hide();
		checkRewardButton.hide();
		currentSoulNum.hide();
		lastRequireSoulNum.hide();
		promotionProgress.hide();
		eventBgDark.hide();
		currentProgressPoint.hide();
		base.hide();
	}

	/// <summary>
	/// Forwards the cutoff area to every child label, button and bar, then to the panel itself.
	/// </summary>
	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
		mainTitle.setCutoff(_cutoff, _cutoffArea);
		subTitle.setCutoff(_cutoff, _cutoffArea);
		hint.setCutoff(_cutoff, _cutoffArea);
		cancelButton.setCutoff(_cutoff, _cutoffArea);
		goToSoulStoneShopButton.setCutoff(_cutoff, _cutoffArea);
		checkRewardButton.setCutoff(_cutoff, _cutoffArea);
		currentSoulNum.setCutoff(_cutoff, _cutoffArea);
		lastRequireSoulNum.setCutoff(_cutoff, _cutoffArea);
		promotionProgress.setCutoff(_cutoff, _cutoffArea);
		eventBgDark.setCutoff(_cutoff, _cutoffArea);
		currentProgressPoint.setCutoff(_cutoff, _cutoffArea);		
		base.setCutoff(_cutoff, _cutoffArea);
	}

	private void switchPromotionInfo(GameObject go) {
		showPromotionInfo();
	}

	/// <summary>
	/// Logs the join event for every type, but only type 4 goes further: it finds the Totem object
	/// before exiting the store, then opens houseDialogs with it.
	/// </summary>
	private void goToSoulStoneShop(GameObject go) {
        AnalyticsManager.depositEvent(storeEventData.id.ToString(), "Join");
        if (storeEventData.type == 4) {
			WindowManager windowManager = WindowManager.getRuntime();
			Totem totem = GameObject.Find("Totem(Clone)").GetComponent<Totem>();
            storeDialog.exit(go);

			windowManager.open("houseDialogs", new object[] { 
				totem,
			});
		}
	}

	/// <summary>
	/// Opens the reward info for the last condition, with getReward false.
	/// </summary>
	private void checkPromotionReward(GameObject go) {
        AnalyticsManager.depositEvent(storeEventData.id.ToString(), "Info");
        int rewardID = storeEventData.condictions.Length - 1;
		showPromotionReward(rewardID, false);
	}

	/// <summary>
	/// Called by the reward boxes as well as by the check-reward button.
	/// </summary>
	public void showPromotionReward(int rewardID, bool getReward) {
		storeDialog.showStoreEventRewardInfo(storeEventData, rewardID, getReward);
	}
}
