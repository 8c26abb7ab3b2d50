/*
 * Hosts the market window. Six tab buttons switch between one shared shop page and the
 * creature-piece exchange page. The shop page is shown at a different starting offset each time,
 * with a different currency in the status bar. open records the wanted page in curPage before
 * show, and show calls updateInfo, which dispatches on curPage to the matching tab handler. Each
 * handler rewrites curPage, greys its own button and re-enables the rest. The blocker is parked at
 * z 40 and only moved in front of the camera by enableBlocker. Update keeps the exchange badge in
 * step with tribeInfo.isCraftDinosAvaliable while the dialog is visible.
 */
using UnityEngine;

public class MarketDialog : UIDialog
{
	public enum MarketPages {dinoExchange = 0, market1, market2, market3, market4, hocPage};
	/// <summary>
	/// Set by open before show and by every tab handler, then read by updateInfo to rebuild the
	/// current tab.
	/// </summary>
	public MarketPages curPage { get; private set; }

	/// <summary>
	/// True between enableBlocker and disableBlocker; only this class changes it.
	/// </summary>
	public bool isBlocking { get; private set; }
	private DatabaseManager dbManager;
	public MenuDialogs menuDialogs;
	public UIButton marketPageBtn;
	public UIButton marketPageBtn2;
	public UIButton marketPageBtn3;
	public UIButton marketPageBtn4;
	public UIButton hocPageBtn;
	public UIButton dinoExchangePageBtn;

	public MarketPage marketPage;
	public MarketDinoExchangePage dinoExchangePage;
	
	/// <summary>
	/// Badge cleared on hide and refreshed by show and by Update.
	/// </summary>
	public SpriteRenderer exchangeNotification;

	/// <summary>
	/// Filled by exchangeDino just before the exchange dialog is turned on.
	/// </summary>
	public ItemInfoObject dinoPieceReadyToExchange;
	public MarketItemInfoObject marketItemToPurchase;
	/// <summary>
	/// Written by the exchange page from its long-pressed creature before the promote dialog is
	/// turned on.
	/// </summary>
	public int promoteDinoID;

	/// <summary>
	/// Its listener routes every input event kind to the block handlers, and only its position
	/// decides whether it stands in the way.
	/// </summary>
	public Transform blocker;

	public override void initialize()
	{
		// initialize must run before show, which reads dbManager.tribeInfo directly; Update checks
		// dbManager for null instead.
		dbManager = DatabaseManager.getRuntime();
		// The dialog has to sit under the object holding MenuDialogs, whose exit and back switches
		// are wired below.
		menuDialogs = transform.parent.GetComponent<MenuDialogs>();

		marketPage.initialize();
		dinoExchangePage.initialize();

		marketPageBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(
			dbManager.localeString(new object[]{"dialogs", "mainMenu", "market"}));
		marketPageBtn2.transform.Find("Label").GetComponent<TextMeshEx>().setText(
			dbManager.localeString(new object[]{"dialogs", "market", "spMarket"}));
		marketPageBtn3.transform.Find("Label").GetComponent<TextMeshEx>().setText(
			dbManager.localeString(new object[]{"dialogs", "market", "dvdMarket"}));
		marketPageBtn4.transform.Find("Label").GetComponent<TextMeshEx>().setText(
			dbManager.localeString(new object[]{"dialogs", "market", "bandMarket"}));
		hocPageBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(
			dbManager.localeString(new object[]{"dialogs", "hocPoint", "market"}));
		dinoExchangePageBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(
			dbManager.localeString(new object[]{"dialogs", "market", "DinoExchange"}));

		// Every button subscribes the same handler to both tap and press-end.
		UIEventListener listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += menuDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += menuDialogs.exit.turnOn;
		
		listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += menuDialogs.back.turnOn;
		listener.OnPressEndDelegateList += menuDialogs.back.turnOn;

		listener = marketPageBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showMarketPage1;
		listener.OnPressEndDelegateList += showMarketPage1;

		listener = marketPageBtn2.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showMarketPage2;
		listener.OnPressEndDelegateList += showMarketPage2;

		listener = marketPageBtn3.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showMarketPage3;
		listener.OnPressEndDelegateList += showMarketPage3;

		listener = marketPageBtn4.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showMarketPage4;
		listener.OnPressEndDelegateList += showMarketPage4;

		listener = hocPageBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showHocPage;
		listener.OnPressEndDelegateList += showHocPage;

		listener = dinoExchangePageBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showDinoExchangePage;
		listener.OnPressEndDelegateList += showDinoExchangePage;

		listener = blocker.GetComponent<UIEventListener>();

		listener.OnTouchStartDelegateList += (VoidDelegate)UIEventListener.blockTouchStartEvent;
		listener.OnPressStartDelegateList += (FloatDelegate)UIEventListener.blockPressStartEvent;
		listener.OnDragStartDelegateList += (VectorDelegate)UIEventListener.blockDragEvent;
		listener.OnTapDelegateList += (VoidDelegate)UIEventListener.blockTapEvent;
		listener.OnPressEndDelegateList += (VoidDelegate)UIEventListener.blockPressEndEvent;
		listener.OnDeepPressDelegateList += (DeepPressDelegate)UIEventListener.blockDeepPressEvent;
		
		// The dialog starts with the blocker parked and itself hidden, which also resets the
		// status bar to friendlyPoint.
		disableBlocker();
		hide();
	}
	
	/// <summary>
	/// Checks the badge every frame while visible, so it follows backpack changes made while the
	/// dialog is open.
	/// </summary>
	void Update()
	{
		if(!isHiding() && dbManager != null)
		{
			exchangeNotification.enabled = dbManager.tribeInfo.isCraftDinosAvaliable(dbManager);
		}
	}

	/// <summary>
	/// curPage is set before show because show runs updateInfo, which opens whatever curPage names;
	/// with no argument the first shop tab opens. The bounce and sound only play when animated is
	/// true.
	/// </summary>
	public void open(bool animated, MarketPages defaultPage = MarketPages.market1)
	{
		curPage = defaultPage;
		show();
		
		if(animated)
		{
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}
	
	/// <summary>
	/// Re-runs the handler for curPage, passing this dialog's own object as the sender, which the
	/// handlers ignore.
	/// </summary>
	public void updateInfo()
	{
		switch(curPage)
		{
		case MarketPages.market1:
			showMarketPage1(gameObject);
			break;
		case MarketPages.market2:
			showMarketPage2(gameObject);
			break;
		case MarketPages.market3:
			showMarketPage3(gameObject);
			break;
		case MarketPages.market4:
			showMarketPage4(gameObject);
			break;
		case MarketPages.hocPage:
			showHocPage(gameObject);
			break;
		case MarketPages.dinoExchange:
			showDinoExchangePage(gameObject);
			break;
		}
	}

	/// <summary>
	/// Each shop tab sets the status-bar currency, records curPage and greys its own button. It
	/// then reuses the one marketPage with its own startIndex: 0 here, 8, 24 and 32 for tabs two to
	/// four, and 16 for the hoc page.
	/// </summary>
	public void showMarketPage1(GameObject go)
	{
		WindowManager.getRuntime().statusBar.setField(DatabaseManager.ItemType.friendlyPoint);
		curPage = MarketPages.market1;
		disableLabeledButton(marketPageBtn);
		enableLabeledButton(marketPageBtn2);
		enableLabeledButton(marketPageBtn3);
		enableLabeledButton(marketPageBtn4);
		enableLabeledButton(hocPageBtn);
		enableLabeledButton(dinoExchangePageBtn);

		marketPage.startIndex = 0;
		marketPage.show();
		dinoExchangePage.hide();
	}

	public void showMarketPage2(GameObject go)
	{
		WindowManager.getRuntime().statusBar.setField(DatabaseManager.ItemType.summonPoint);
		curPage = MarketPages.market2;
		enableLabeledButton(marketPageBtn);
		disableLabeledButton(marketPageBtn2);
		enableLabeledButton(marketPageBtn3);
		enableLabeledButton(marketPageBtn4);
		enableLabeledButton(hocPageBtn);
		enableLabeledButton(dinoExchangePageBtn);

		marketPage.startIndex = 8;
		marketPage.show();
		dinoExchangePage.hide();
	}
	
	public void showMarketPage3(GameObject go)
	{
		WindowManager.getRuntime().statusBar.setField(DatabaseManager.ItemType.arenaPoint);
		curPage = MarketPages.market3;
		enableLabeledButton(marketPageBtn);
		enableLabeledButton(marketPageBtn2);
		disableLabeledButton(marketPageBtn3);
		enableLabeledButton(marketPageBtn4);
		enableLabeledButton(hocPageBtn);
		enableLabeledButton(dinoExchangePageBtn);

		marketPage.startIndex = 24;
		marketPage.show();
		dinoExchangePage.hide();
	}

	public void showMarketPage4(GameObject go)
	{
		WindowManager.getRuntime().statusBar.setField(DatabaseManager.ItemType.bandPoint);
		curPage = MarketPages.market4;
		enableLabeledButton(marketPageBtn);
		enableLabeledButton(marketPageBtn2);
		enableLabeledButton(marketPageBtn3);
		disableLabeledButton(marketPageBtn4);
		enableLabeledButton(hocPageBtn);
		enableLabeledButton(dinoExchangePageBtn);

		marketPage.startIndex = 32;
		marketPage.show();
		dinoExchangePage.hide();
	}

	public void showHocPage(GameObject go)
	{
		WindowManager.getRuntime().statusBar.setField(DatabaseManager.ItemType.hocPoint);
		curPage = MarketPages.hocPage;
		enableLabeledButton(marketPageBtn);
		enableLabeledButton(marketPageBtn2);
		enableLabeledButton(marketPageBtn3);
		enableLabeledButton(marketPageBtn4);
		disableLabeledButton(hocPageBtn);
		enableLabeledButton(dinoExchangePageBtn);

		marketPage.startIndex = 16;
		marketPage.show();
		dinoExchangePage.hide();
	}

	/// <summary>
	/// The exchange tab keeps friendlyPoint in the status bar and swaps which page is visible
	/// instead of changing startIndex.
	/// </summary>
	public void showDinoExchangePage(GameObject go)
	{
		WindowManager.getRuntime().statusBar.setField(DatabaseManager.ItemType.friendlyPoint);
		curPage = MarketPages.dinoExchange;
		enableLabeledButton(marketPageBtn);
		enableLabeledButton(marketPageBtn2);
		enableLabeledButton(marketPageBtn3);
		enableLabeledButton(marketPageBtn4);
		enableLabeledButton(hocPageBtn);
		disableLabeledButton(dinoExchangePageBtn);

		marketPage.hide();
		dinoExchangePage.show();
	}
	
	public void close()
	{
		hide();
	}
	
	/// <summary>
	/// Refreshing before base.show means the tab and the badge are already correct when the dialog
	/// appears.
	/// </summary>
	public override void show()
	{
		updateInfo();
		exchangeNotification.enabled = dbManager.tribeInfo.isCraftDinosAvaliable(dbManager);
		base.show();
	}
	
	/// <summary>
	/// Restores friendlyPoint, the field the first tab and the exchange tab also use, and hides
	/// both pages and the badge.
	/// </summary>
	public override void hide()
	{
		WindowManager.getRuntime().statusBar.setField(DatabaseManager.ItemType.friendlyPoint);
		marketPage.hide();
		dinoExchangePage.hide();
		exchangeNotification.enabled = false;
		base.hide();
	}

	/// <summary>
	/// Marks the active tab: the button stops responding and its label gets a tint that
	/// enableLabeledButton turns back to white. The label needs a TextMesh as well as the
	/// TextMeshEx used in initialize.
	/// </summary>
	private void disableLabeledButton(UIButton btn)
	{
		btn.enabled = false;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.56f, 1f, 0.71f);
	}

	private void enableLabeledButton(UIButton btn)
	{
		btn.enabled = true;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1f, 1f, 1f);
	}

	/// <summary>
	/// Stores the piece entry first, so it is in place when menuDialogs.exchangeDino is turned on.
	/// </summary>
	public void exchangeDino(ItemInfoObject item)
	{
		dinoPieceReadyToExchange = item;
		menuDialogs.exchangeDino.turnOn();
	}
	
	/// <summary>
	/// Places the blocker at the camera position shifted along z by zOverride; with the default
	/// -7.9 and a camera at z -10 it lands at z -17.9.
	/// </summary>
	public void enableBlocker(float zOverride = -7.9f)
	{
		isBlocking = true;
		blocker.position = CameraControl.getRuntime().transform.position + Vector3.forward * zOverride;
	}
	
	/// <summary>
	/// Parks the blocker at (0, 0, 40), away from the camera-relative spot used by enableBlocker.
	/// </summary>
	public void disableBlocker()
	{
		isBlocking = false;
		blocker.position = new Vector3(0f, 0f, 40f);
	}
}
