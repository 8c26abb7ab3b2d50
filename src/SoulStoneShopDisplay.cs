using UnityEngine;

/// <summary>
/// One cash item of the soul gem page: the soul gems it gives (the first-buy amount while the item
/// was never bought, with its badge), and its price in the store's currency, or in USD when the
/// store has no price for it. Tapping it goes to StoreSoulGemPage.buttonDelegate.
/// </summary>
public class SoulStoneShopDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private StoreDialog storeDialog;

	[Header("---- Component Handlers ---------------------------")]
	public TextMeshEx soulGemLabel;
	public TextMeshEx priceLabel;
	public UIIcon firstBuyBadge;
	public TextMeshEx firstBuyLabel;

	public CashItemInfoObject infoObject { get; private set; }

	public void initialize(StoreDialog storeDialog, StoreSoulGemPage page)
	{
		dbManager = DatabaseManager.getRuntime();
		this.storeDialog = storeDialog;
		// Parts not linked in the view are found by their names.
		if (soulGemLabel == null) {
			soulGemLabel = transform.Find("SoulGem").GetComponent<TextMeshEx>();
		}
		if (priceLabel == null) {
			priceLabel = transform.Find("Price").GetComponent<TextMeshEx>();
		}
		if (firstBuyBadge == null && transform.Find("FirstBuy") != null) {
			firstBuyBadge = transform.Find("FirstBuy").GetComponent<UIIcon>();
		}
		if (firstBuyLabel == null && firstBuyBadge != null && firstBuyBadge.transform.Find("Label") != null) {
			firstBuyLabel = firstBuyBadge.transform.Find("Label").GetComponent<TextMeshEx>();
		}
		if (firstBuyLabel != null) {
			firstBuyLabel.setText(dbManager.localeString("dialogs", "shop", "firstBuy"));
		}

		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnTapDelegateList += page.buttonDelegate;
		listener.OnPressEndDelegateList += page.buttonDelegate;
	}

	public void setItem(CashItemInfoObject info)
	{
		infoObject = info;
		updateInfo();
	}

	public void updateInfo()
	{
		if (infoObject == null) {
			return;
		}
		bool first = dbManager.shop.checkFirstBuy(infoObject);
		int soulGems = 0;
		if (infoObject.gifts.Count > 0) {
			soulGems = first && infoObject.gifts[0].first > 0 ? infoObject.gifts[0].first : infoObject.gifts[0].offer;
		}
		soulGemLabel.setText(soulGems.ToString());

		string price = storeDialog.purchaser.getLocalePriceString(infoObject.itemId);
		if (string.IsNullOrEmpty(price)) {
			price = "USD " + infoObject.amount.ToString("0.00");
		}
		priceLabel.setText(price);
	}

	public override void show()
	{
		base.show();
		if (firstBuyBadge != null) {
			if (infoObject != null && dbManager.shop.checkFirstBuy(infoObject) && infoObject.gifts.Count > 0 && infoObject.gifts[0].first > 0) {
				firstBuyBadge.show();
			} else {
				firstBuyBadge.hide();
			}
		}
	}

	public override void hide()
	{
		if (firstBuyBadge != null) {
			firstBuyBadge.hide();
		}
		base.hide();
	}

	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
	{
		if (firstBuyBadge != null) {
			firstBuyBadge.setCutoff(_cutoff, _cutoffArea);
		}
		base.setCutoff(_cutoff, _cutoffArea);
	}
}
