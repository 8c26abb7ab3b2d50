/*
 * Draws one reward box on a promotion's progress bar. StorePromotionDisplay creates it with a
 * fixed rewardID, places it under the progress bar, and calls setRewardBox on each refresh. The
 * box picks its sprite by whether storeEvent.amount has reached condictions[rewardID], and the
 * first unreached box reports its predecessor back through lastGotRewardNum. Tapping an unreached
 * box opens the info for that reward.
 */
using UnityEngine;

public class StorePromotionRewardBoxDisplay : UIIcon {
	private StorePromotionDisplay storePromotionDisplay;
	private SpriteRenderer openRewardBox;
	public Sprite openBox;
	public Sprite normalRewardBox;
	public Sprite lastNormalRewardBox;
	public Sprite gotRewardBox;
	public Sprite gotLastRewardBox;

	private StoreEventStaticInfoObject storeEventData;
	private int rewardID;
	private bool getReward;

	public void initialize(int rewardID, StorePromotionDisplay storePromotionDisplay) {
		this.storePromotionDisplay = storePromotionDisplay;
		this.rewardID = rewardID;
		openRewardBox = transform.Find("OpenRewardBox").GetComponent<SpriteRenderer>();

		UIEventListener mainEL = GetComponent<UIEventListener>();
		mainEL.OnTapDelegateList += checkPromotionReward;
		mainEL.OnPressEndDelegateList += checkPromotionReward;
	}

	public void setRewardBox(StoreEventStaticInfoObject storeEventData, StoreEventDynamicInfoObejct storeEvent) {
		Vector3 position = new Vector3(0, -0.01f, -0.5f);
		float progressBarWidth = transform.parent.GetComponent<UIIcon>().width;
		// Box i sits at (i + 1) / n of the bar, doubled like the progress marker: with width w and
		// three conditions, box 0 is at x = 2w/3 and the last box at 2w.
		float expectMovedBoxLocation = position.x + progressBarWidth * ((float)(rewardID + 1) / (float)(storeEventData.condictions.Length)) * 2;
		position.x = expectMovedBoxLocation;
		transform.localPosition = position;

		// Clamped at 0, so boxes 0 and 1 both compare against condictions[0].
		int prevRewardID = ((rewardID - 1) > 0) ? (rewardID - 1) : 0;
		if (rewardID != storeEventData.condictions.Length - 1) {
			if (storeEvent.amount >= storeEventData.condictions[rewardID]) {
				GetComponent<SpriteRenderer>().sprite = gotRewardBox;
				openRewardBox.sprite = null;
				getReward = true;
			} else {
				GetComponent<SpriteRenderer>().sprite = normalRewardBox;
				// The open overlay marks the first unreached box: box 0 when nothing is reached,
				// or a box whose previous condition is at or below the amount. Only that box writes
				// lastGotRewardNum.
				if (rewardID == 0) {
					openRewardBox.sprite = openBox;
					storePromotionDisplay.lastGotRewardNum = rewardID;
				} else if (storeEventData.condictions[prevRewardID] <= storeEvent.amount)  {
					openRewardBox.sprite = openBox;
					storePromotionDisplay.lastGotRewardNum = prevRewardID;
				} else if (storeEvent.amount < storeEventData.condictions[prevRewardID]) {
					openRewardBox.sprite = null;
				}
				getReward = false;
			}
			transform.Find("Label").GetComponent<TextMeshEx>().setText(storeEventData.condictions[rewardID].ToString());
		} else {
			if (storeEvent.amount >= storeEventData.condictions[rewardID]) {
				GetComponent<SpriteRenderer>().sprite = gotLastRewardBox;
				openRewardBox.sprite = null;
				getReward = true;
			} else {
				GetComponent<SpriteRenderer>().sprite = lastNormalRewardBox;
				if (rewardID == 0) {
					openRewardBox.sprite = openBox;
					storePromotionDisplay.lastGotRewardNum = prevRewardID;
				} else if (storeEventData.condictions[prevRewardID] <= storeEvent.amount)  {
					openRewardBox.sprite = openBox;
					storePromotionDisplay.lastGotRewardNum = prevRewardID;
				} else if (storeEvent.amount < storeEventData.condictions[prevRewardID]) {
					openRewardBox.sprite = null;
				}
				getReward = false;
			}
			transform.Find("Label").GetComponent<TextMeshEx>().setText("Max");
		}
	}

	/// <summary>
	/// Reached boxes ignore taps, so the getReward passed on is always false.
	/// </summary>
	private void checkPromotionReward(GameObject go) {
		if (getReward) {
			return;
		}

		storePromotionDisplay.showPromotionReward(rewardID, getReward);
	}
}
