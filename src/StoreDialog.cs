using UnityEngine;
using System.Collections;

/// <summary>
/// The store window: a tab per store event that is open now (StoreNavigationScrollAdder), the page
/// of the selected event (StorePageField) and the deposit promotions (StorePromotionScrollAdder).
/// It owns the purchaser the pages buy through. open reads the player's event state and the cash
/// items from the server, then selects the asked tab: an EventType (negative, a kind of page) or an
/// event id. The buttons and the reward window go through the parent StoreDialogs' triggers.
/// </summary>
public class StoreDialog : UIDialog
{
	/// <summary>
	/// What open selects, besides a plain event id: the first tab, the first soul gem, coin or
	/// monthly page, or the promotions. StoreDialogs passes ids above promotionReward minus it.
	/// </summary>
	public enum EventType
	{
		promotion = -5,
		monthly = -4,
		token = -3,
		normal = -2,
		hotSale = -1,
		promotionReward = 100000
	}

	private DatabaseManager dbManager;
	private StoreDialogs storeDialogs;

	[Header("---- Component Handlers ---------------------------")]
	public StoreNavigationScrollAdder navigationScrollAdder;
	public StorePageField storePageField;
	public StorePromotionScrollAdder promotionScrollAdder;
	public UIButton promotionButton;
	public TextMeshEx title;

	/// <summary>The store products; initialized on the first open that finds events.</summary>
	public Purchaser purchaser = new Purchaser();
	public Shop.GroupId platform = Shop.GroupId.google;

	/// <summary>The id of the event whose page is shown; -1 while the promotions are shown.</summary>
	public int selectedEventId { get; private set; }

	// What the reward window opened by showStoreEventRewardInfo shows.
	public StoreEventStaticInfoObject storeEventStaticInfoObject { get; private set; }
	public int rewardID { get; private set; }
	public bool gotReward { get; private set; }

	private bool purchaserReady;
	private bool loading;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		storeDialogs = transform.parent.GetComponent<StoreDialogs>();
		selectedEventId = -1;

		navigationScrollAdder.initializingAdder(this);
		storePageField.initialize(this);
		if (promotionScrollAdder != null) {
			promotionScrollAdder.initializingAdder();
		}
		if (title != null) {
			title.setText(dbManager.localeString("dialogs", "store", "title"));
		}

		UIEventListener listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += exit;
		listener.OnPressEndDelegateList += exit;
		Transform back = transform.Find("ButtonBack");
		if (back != null) {
			listener = back.GetComponent<UIEventListener>();
			listener.OnTapDelegateList += storeDialogs.back.turnOn;
			listener.OnPressEndDelegateList += storeDialogs.back.turnOn;
		}
		if (promotionButton != null) {
			promotionButton.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "storePromotions", "title"));
			listener = promotionButton.GetComponent<UIEventListener>();
			listener.OnTapDelegateList += showPromotions;
			listener.OnPressEndDelegateList += showPromotions;
		}

		hide();
	}

	/// <summary>Reads the store from the server and shows it at the asked tab.</summary>
	public void open(bool animated, int targetEventId)
	{
		StartCoroutine(openAnim(animated, targetEventId));
	}

	IEnumerator openAnim(bool animated, int targetEventId)
	{
		yield return StartCoroutine(reload());
		select(targetEventId);
		show();
		if (animated) {
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}

	/// <summary>The player's event state, the cash items (once) and the store products (once).</summary>
	IEnumerator reload()
	{
		loading = true;
		SystemDialog.showConnectingSplash();
		yield return StartCoroutine(dbManager.readStoreEventProgress());
		if (dbManager.shop.cashItemList.Count == 0) {
			yield return StartCoroutine(dbManager.readCashItemList(platform));
		}
		dbManager.shop.refreshValidEventInfo();
		if (!purchaserReady) {
			purchaserReady = true;
			yield return StartCoroutine(purchaser.initProduct());
		}
		SystemDialog.hideConnectingSplash();
		loading = false;
	}

	/// <summary>Redraws the store; with reload it reads the server first.</summary>
	public void show(bool reloadData)
	{
		if (reloadData) {
			StartCoroutine(reloadAndShow());
		} else {
			show();
		}
	}

	IEnumerator reloadAndShow()
	{
		yield return StartCoroutine(reload());
		show();
	}

	public override void show()
	{
		// Tabs and pages are made before the dialog shows: a tab shown before its event is set has
		// nothing to show.
		navigationScrollAdder.updateInfo();
		storePageField.updateInfo();
		base.show();
		if (selectedEventId < 0 && promotionScrollAdder != null) {
			showPromotions(gameObject);
		} else {
			if (!hasValidEvent(selectedEventId)) {
				selectedEventId = dbManager.shop.validStoreEvents.Count > 0 ? dbManager.shop.validStoreEvents[0].id : -1;
			}
			onSelectChanged();
		}
	}

	public override void hide()
	{
		if (promotionScrollAdder != null) {
			promotionScrollAdder.GetComponent<UIComponent>().hide();
		}
		base.hide();
	}

	public void close()
	{
		StopAllCoroutines();
		if (loading) {
			loading = false;
			SystemDialog.hideConnectingSplash();
		}
		hide();
	}

	bool hasValidEvent(int id)
	{
		return dbManager.shop.validStoreEvents.Exists(x => x.id == id);
	}

	/// <summary>Selects the page open asked for; an EventType picks the first event of its kind.</summary>
	void select(int target)
	{
		int group = 0;
		switch (target) {
		case (int)EventType.promotion:
			selectedEventId = -1;
			return;
		case (int)EventType.hotSale:
			selectedEventId = dbManager.shop.validStoreEvents.Count > 0 ? dbManager.shop.validStoreEvents[0].id : -1;
			return;
		case (int)EventType.normal:
			group = Shop.soulGemGroup;
			break;
		case (int)EventType.token:
			group = Shop.coinGroup;
			break;
		case (int)EventType.monthly:
			group = Shop.monthlyGroup;
			break;
		default:
			selectedEventId = target;
			return;
		}
		StoreEventDynamicInfoObejct found = dbManager.shop.validStoreEvents.Find(x => dbManager.shop.storeEventData[x.id].groupId == group);
		if (found != null) {
			selectedEventId = found.id;
		} else {
			selectedEventId = dbManager.shop.validStoreEvents.Count > 0 ? dbManager.shop.validStoreEvents[0].id : -1;
		}
	}

	/// <summary>A tab was tapped.</summary>
	public void selectEvent(StoreEventStaticInfoObject staticInfo)
	{
		if (staticInfo.id == selectedEventId) {
			return;
		}
		selectedEventId = staticInfo.id;
		onSelectChanged();
	}

	void onSelectChanged()
	{
		if (promotionScrollAdder != null) {
			promotionScrollAdder.GetComponent<UIComponent>().hide();
		}
		storePageField.onSelectChanged();
		if (promotionButton != null) {
			promotionButton.enabled = true;
		}
	}

	/// <summary>Shows the deposit promotions in place of the pages.</summary>
	public void showPromotions(GameObject go)
	{
		if (promotionScrollAdder == null) {
			return;
		}
		selectedEventId = -1;
		storePageField.onSelectChanged();
		// The panels are filled while the list is hidden: a panel shown before it has its event
		// has nothing to show. Shown then, each opens collapsed.
		promotionScrollAdder.updateInfo();
		promotionScrollAdder.GetComponent<UIComponent>().show();
		if (promotionButton != null) {
			promotionButton.enabled = false;
		}
	}

	/// <summary>Asks StoreDialogs to open the reward window for reward rewardID of the event.</summary>
	public void showStoreEventRewardInfo(StoreEventStaticInfoObject staticInfo, int rewardID, bool getReward)
	{
		storeEventStaticInfoObject = staticInfo;
		this.rewardID = rewardID;
		gotReward = getReward;
		StartCoroutine(pulseRewardTrigger());
	}

	/// <summary>
	/// StoreDialogs opens the window while the trigger is on; the trigger is turned off again once
	/// the window shows, so closing it does not open it again.
	/// </summary>
	IEnumerator pulseRewardTrigger()
	{
		storeDialogs.showPromotionReward.turnOn();
		int frames = 0;
		while (storeDialogs.storePromotionRewardInfoDialog.isHiding() && frames < 30) {
			frames++;
			yield return null;
		}
		storeDialogs.showPromotionReward.reset();
	}

	/// <summary>Leaves the store (the cancel button, and pages that send the player elsewhere).</summary>
	public void exit(GameObject go)
	{
		storeDialogs.exit.turnOn();
	}
}
