using UnityEngine;

/// <summary>
/// One shop tab of the market: the slots whose fieldID runs from startIndex for slotCount slots
/// (dbManager.marketItems). Each slot ("Slot0", "Slot1" … under this page) shows the item's icon
/// and amount, the price and a sold mark. Tapping an unsold slot hands the item to MarketDialog
/// and turns on menuDialogs.marketPurchase.
/// </summary>
public class MarketPage : UIIcon
{
	private DatabaseManager dbManager;
	private MarketDialog marketDialog;

	public int startIndex;
	public int slotCount = 8;
	private MarketItemInfoObject[] shown;

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		marketDialog = transform.parent.GetComponent<MarketDialog>();
		shown = new MarketItemInfoObject[slotCount];
		for (int i = 0; i < slotCount; i++) {
			Transform slot = transform.Find("Slot" + i);
			if (slot == null) {
				continue;
			}
			UIEventListener listener = slot.GetComponent<UIEventListener>();
			if (listener != null) {
				listener.OnTapDelegateList += onSlotPressed;
				listener.OnPressEndDelegateList += onSlotPressed;
			}
		}
		hide();
	}

	private void updateInfo()
	{
		for (int i = 0; i < slotCount; i++) {
			Transform slot = transform.Find("Slot" + i);
			if (slot == null) {
				continue;
			}
			MarketItemInfoObject item = dbManager.marketItems.Find(x => x.fieldID == startIndex + i);
			shown[i] = item;
			UIComponent slotUI = slot.GetComponent<UIComponent>();
			if (item == null) {
				if (slotUI != null) {
					slotUI.hide();
				}
				continue;
			}
			if (slotUI != null) {
				slotUI.show();
			}
			setSprite(slot, "Icon", dbManager.getItemIcon(item.item.type));
			setText(slot, "Amount", "x" + item.item.amount);
			setText(slot, "Name", dbManager.getItemName(item.item.type));
			setSprite(slot, "PriceIcon", dbManager.getItemIcon(item.resourceType));
			setText(slot, "Price", item.resourceAmount.ToString());
			setText(slot, "Discount", item.discount > 0f ? "-" + Mathf.RoundToInt(item.discount * 100f) + "%" : string.Empty);
			Transform sold = slot.Find("Sold");
			if (sold != null) {
				sold.gameObject.SetActive(item.bought);
			}
		}
	}

	static void setText(Transform slot, string name, string s)
	{
		Transform t = slot.Find(name);
		if (t != null && t.GetComponent<TextMeshEx>() != null) {
			t.GetComponent<TextMeshEx>().setText(s);
		}
	}

	static void setSprite(Transform slot, string name, Sprite sprite)
	{
		Transform t = slot.Find(name);
		if (t != null && t.GetComponent<SpriteRenderer>() != null) {
			t.GetComponent<SpriteRenderer>().sprite = sprite;
		}
	}

	public void onSlotPressed(GameObject go)
	{
		for (int i = 0; i < slotCount; i++) {
			Transform slot = transform.Find("Slot" + i);
			if (slot != null && slot.gameObject == go) {
				MarketItemInfoObject item = shown[i];
				if (item != null && !item.bought) {
					marketDialog.marketItemToPurchase = item;
					marketDialog.menuDialogs.marketPurchase.turnOn();
				}
				return;
			}
		}
	}

	/// <summary>Shown first, so the slots without an item stay hidden.</summary>
	public override void show()
	{
		base.show();
		updateInfo();
	}
}
