using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The plus-member bonus over the battle rewards: it shows the plus badge, plays the normal
/// reveal of the owning list, then doubles the amounts shown by adding each gift again.
/// </summary>
public class PVPPlusGiftDisplay : UIComponent
{
	public PVPGiftDisplayListScrollAdder giftDisplayListScrollAdder;
	public Transform plusBadge;
	public float badgeTime = 0.5f;

	private AbilityInfoSmall abilityInfo;

	public void initialize(AbilityInfoSmall abilityInfo)
	{
		this.abilityInfo = abilityInfo;
		if (plusBadge != null) {
			plusBadge.gameObject.SetActive(false);
		}
		gameObject.SetActive(false);
	}

	public IEnumerator setAndPlayItemsAndPlayPluseGiftAnimation(List<ItemInfoObject> items)
	{
		if (plusBadge != null) {
			plusBadge.gameObject.SetActive(true);
			plusBadge.localScale = Vector3.zero;
			float timer = 0;
			while (timer < badgeTime) {
				timer += Time.deltaTime;
				plusBadge.localScale = Vector3.one * Mathf.Clamp01(timer / badgeTime);
				yield return null;
			}
		}
		if (giftDisplayListScrollAdder != null) {
			yield return StartCoroutine(giftDisplayListScrollAdder.giftDisplayShow());
			List<ItemInfoObject> doubled = new List<ItemInfoObject>();
			for (int i = 0; i < items.Count; i++) {
				doubled.Add(new ItemInfoObject(items[i].type, items[i].amount * 2, items[i].probability));
			}
			giftDisplayListScrollAdder.setPassItemInfoObjects(doubled, false, false);
		}
	}
}
