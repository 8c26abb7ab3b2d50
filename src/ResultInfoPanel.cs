/*
 * Callers use this panel in a fixed order: initialize once, setResultInfo to fill the parts, the
 * show coroutine, soldierStaminaPanelShow if wanted, and hide to take it all down. DinoInfo and
 * passGiftPanel are used without null checks. The first-time and plus gift panels, the stamina
 * panel and the star panel may be left unset, and every step skips them. Callers wait on the
 * coroutines with StartCoroutine, so each reveal ends before the next begins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The body of the battle result screen: the attacker's dino, the reward lists (pass, first
/// time, plus), the soldiers' stamina cost and, in PvE, the stage stars. show plays the reveal
/// of each part in turn.
/// </summary>
public class ResultInfoPanel : MonoBehaviour
{
	/// <summary>
	/// The PvE stage stars, lit one after another.
	/// </summary>
	public class ResultStarPanel : MonoBehaviour
	{
		public SpriteRenderer[] stars = new SpriteRenderer[0];
		public Sprite starOn;
		public Sprite starOff;
		public int starCount;
		public float starTime = 0.3f;

		/// <summary>
		/// Every star is reset to off so a reused panel keeps none of the last battle's stars; only
		/// starAnimationPlay lights them.
		/// </summary>
		public void setStars(int count)
		{
			starCount = count;
			for (int i = 0; i < stars.Length; i++) {
				stars[i].sprite = starOff;
			}
		}

		public IEnumerator starAnimationPlay()
		{
			gameObject.SetActive(true);
			// Lights the smaller of stars.Length and starCount. For example, 3 slots with a count
			// of 2 light two stars, each shrinking from 1.5 to 1 over starTime, about 0.6 s in all
			// with the default 0.3.
			for (int i = 0; i < stars.Length && i < starCount; i++) {
				stars[i].sprite = starOn;
				stars[i].transform.localScale = Vector3.one * 1.5f;
				float timer = 0;
				while (timer < starTime) {
					timer += Time.deltaTime;
					stars[i].transform.localScale = Vector3.one * Mathf.Lerp(1.5f, 1f, timer / starTime);
					yield return null;
				}
			}
		}
	}

	public ResultDinoInfo DinoInfo;
	public ResultStarPanel StarPanel;
	public ResultGiftPanel passGiftPanel;
	public ResultGiftPanel firstTimeGiftPanel;
	public ResultGiftPanel plusGiftPanel;
	public GameObject soldierStaminaPanel;
	public UILabel soldierStaminaLabel;
	public float soldierStaminaShowTime = 0.5f;

	public void initialize()
	{
		DinoInfo.initialize();
		passGiftPanel.initialize();
		if (firstTimeGiftPanel != null) {
			firstTimeGiftPanel.initialize();
		}
		if (plusGiftPanel != null) {
			plusGiftPanel.initialize();
		}
		if (soldierStaminaPanel != null) {
			soldierStaminaPanel.SetActive(false);
		}
		if (StarPanel != null) {
			StarPanel.gameObject.SetActive(false);
		}
	}

	public void setResultInfo(GameResultInfo resultInfo, List<ItemInfoObject> passGiftList, List<ItemInfoObject> firstTimeGiftList, List<ItemInfoObject> plusGiftList, bool isPlusGiftBlackShow)
	{
		DinoInfo.setResultInfo(resultInfo);
		passGiftPanel.setItemInfo(passGiftList, true);
		if (firstTimeGiftPanel != null) {
			firstTimeGiftPanel.setItemInfo(firstTimeGiftList, true);
		}
		if (plusGiftPanel != null) {
			// An empty plus list gets the empty cover whatever isPlusGiftBlackShow says; otherwise
			// that flag picks the cover. A set plusGiftPanel needs a non-null plusGiftList.
			plusGiftPanel.setItemInfo(plusGiftList, true, !isPlusGiftBlackShow);
			if (plusGiftList.Count == 0) {
				plusGiftPanel.showEmptyBlack();
			} else if (isPlusGiftBlackShow) {
				plusGiftPanel.showBlack();
			} else {
				plusGiftPanel.hideBlack();
			}
		}
	}

	public IEnumerator show()
	{
		gameObject.SetActive(true);
		DinoInfo.show();
		passGiftPanel.show();
		if (firstTimeGiftPanel != null) {
			firstTimeGiftPanel.show();
		}
		if (plusGiftPanel != null) {
			plusGiftPanel.show();
		}
		// The gift panels reveal their items one after another, pass, then first time, then plus,
		// each waiting for the one before.
		yield return StartCoroutine(passGiftPanel.itemShow());
		if (firstTimeGiftPanel != null) {
			yield return StartCoroutine(firstTimeGiftPanel.itemShow());
		}
		if (plusGiftPanel != null) {
			yield return StartCoroutine(plusGiftPanel.itemShow());
		}
	}

	/// <summary>
	/// Shows how much stamina the soldiers spent in the battle.
	/// </summary>
	public IEnumerator soldierStaminaPanelShow()
	{
		if (soldierStaminaPanel == null) {
			yield break;
		}
		PVPGameManager manager = PVPGameManager.getRuntime();
		if (soldierStaminaLabel != null && manager != null) {
			// Counts the soldiers present, 0 to 2, into the localized text; both set gives 2.
			int count = (manager.soldier_01 != null ? 1 : 0) + (manager.soldier_02 != null ? 1 : 0);
			soldierStaminaLabel.text = string.Format(DatabaseManager.getRuntime().localeString("dialogs", "soldierStamina"), count);
		}
		soldierStaminaPanel.SetActive(true);
		// The coroutine runs on for soldierStaminaShowTime, so a caller yielding on it waits that
		// long.
		yield return new WaitForSeconds(soldierStaminaShowTime);
	}

	public void hide()
	{
		DinoInfo.hide();
		passGiftPanel.hide();
		if (firstTimeGiftPanel != null) {
			firstTimeGiftPanel.hide();
		}
		if (plusGiftPanel != null) {
			plusGiftPanel.hide();
		}
		if (soldierStaminaPanel != null) {
			soldierStaminaPanel.SetActive(false);
		}
		gameObject.SetActive(false);
	}
}
