using UnityEngine;
using System.Collections;

/// <summary>
/// One reward row of the battle result list: the item's icon and amount, with the small info
/// bubble shown while the row is pressed. For the reveal animation the row starts hidden and pops
/// in (playDisplayAnimation).
/// </summary>
public class PVPGiftDisplay : UIComponent
{
	public UIIcon icon;
	public UILabel amountLabel;
	public float popTime = 0.15f;

	private AbilityInfoSmall abilityInfo;
	private ItemInfoObject gift;

	public void initialize(AbilityInfoSmall abilityInfo)
	{
		this.abilityInfo = abilityInfo;
		if (abilityInfo != null) {
			abilityInfo.transform.localPosition = new Vector3(0, height, -0.5f);
			abilityInfo.hide();
		}
		UIEventListener listener = GetComponent<UIEventListener>();
		if (listener != null) {
			listener.OnTouchStartDelegateList += showInfo;
			listener.OnPressEndDelegateList += hideInfo;
		}
	}

	public void setGift(ItemInfoObject gift)
	{
		this.gift = gift;
		if (icon != null) {
			icon.spriteRenderer.sprite = DatabaseManager.getRuntime().getItemIcon(gift.type);
		}
		if (amountLabel != null) {
			amountLabel.textEx = "x" + gift.amount;
		}
		if (abilityInfo != null) {
			abilityInfo.setItem(gift);
		}
	}

	private void showInfo(GameObject go)
	{
		if (abilityInfo != null && gift != null) {
			abilityInfo.show();
		}
	}

	private void hideInfo(GameObject go)
	{
		if (abilityInfo != null) {
			abilityInfo.hide();
		}
	}

	/// <summary>
	/// Hides the row until its reveal plays.
	/// </summary>
	public void setDisplayForAnimation()
	{
		transform.localScale = Vector3.zero;
	}

	public IEnumerator playDisplayAnimation(float delay)
	{
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		float timer = 0;
		while (timer < popTime) {
			timer += Time.deltaTime;
			float t = Mathf.Clamp01(timer / popTime);
			// Overshoots a little before settling, like a pop.
			float scale = t < 0.7f ? t / 0.7f * 1.2f : 1.2f - (t - 0.7f) / 0.3f * 0.2f;
			transform.localScale = Vector3.one * scale;
			yield return null;
		}
		setDisplayEndOfAnimation();
	}

	public void setDisplayEndOfAnimation()
	{
		transform.localScale = Vector3.one;
	}
}
