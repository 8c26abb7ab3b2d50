/*
 * Runs each main-menu entry as a coroutine that open starts, one at a time, since open refuses
 * while flowControlInAction is set. Every top-level flow calls startControlFlow, shows its dialog,
 * then polls its triggers once per frame until leaving() returns true, and finally hides the
 * dialog and calls endControlFlow, which reads next, back and exit to decide what the
 * WindowManager does with its stack. Moving to another entry goes through goTo or a direct
 * windowManager.Add plus next, so the running flow ends and the pushed entry is reopened. Server
 * calls are wrapped in the connecting splash, and initialize must run before any open.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The main menu's dialogs as flows: the menu itself, the missions, the friends, the market, the
/// villager list, the house of chiefs, the guilds to join or found for a player without one, plus
/// the villager status and naming flows other dialogs run inside their own. The dialogs' buttons turn on the triggers here; each flow waits for them. A
/// full-screen collider turns taps outside into exit. Leaving a flow works as in the other dialog
/// groups: next opens what was put on the stack, back goes to the previous dialog, exit clears it.
/// </summary>
public class MenuDialogs : DialogEntries
{
	/// <summary>
	/// The value open expects in param[0]; each of the eight values selects one flow in open's
	/// switch.
	/// </summary>
	public enum MenuDialogEntry
	{
		main,
		mission,
		ranking,
		guild,
		friend,
		market,
		peopleList,
		houseOfChiefs
	}

	/// <summary>
	/// initialize skips any dialog left unassigned, but the flows use theirs without a null check,
	/// so an entry should only be opened when its dialog is assigned.
	/// </summary>
	[Header("---- Dialogs ----------------------------------------")]
	/// <summary>The menu: its buttons "FriendButton", "MarketButton", "PeopleButton", "HocButton" and "ButtonCancel".</summary>
	public UIDialog mainMenuDialog;
	public FriendDialog friendDialog;
	public MarketDialog marketDialog;
	public PeopleListDialog peopleListDialog;
	public HouseOfChiefsDialog houseOfChiefsDialog;
	public TimeLimitedMissionDialog timeLimitedMissionDialog;
	public VillagerStatusDialog villagerStatusDialog;
	/// <summary>The player rankings: a "ScrollField" with a RankingDialogScrollAdder, tabs "WorldTab" and "CountryTab".</summary>
	public UIDialog rankingDialog;
	/// <summary>The guilds to join: a "ScrollField" with a GuildRecommandScrollAdder, "SearchButton", "CreateButton" and "ButtonCancel".</summary>
	public UIDialog guildRecommandDialog;

	private DatabaseManager dbManager;
	private WindowManager windowManager;
	private CameraControl cameraCtrl;
	/// <summary>
	/// Enabled only between startControlFlow and endControlFlow, so taps outside the dialogs turn
	/// on exit only while a flow runs.
	/// </summary>
	public Collider2D collider2D { get; private set; }
	/// <summary>
	/// Set by startControlFlow and cleared by endControlFlow. StartCoroutine runs a flow up to its
	/// first yield at once, so the flag is already set when open returns.
	/// </summary>
	private bool flowControlInAction;

	/// <summary>
	/// Shared by every flow. They are reset when a flow starts and read by endControlFlow when it
	/// ends, so at most one flow should be using them at a time.
	/// </summary>
	public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger back = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();
	// main menu
	public CoroutineUtility.Trigger openFriend = new CoroutineUtility.Trigger();
	/// <summary>
	/// Each flow resets its own triggers before it shows its dialog, so a tap left over from an
	/// earlier visit does not fire at once.
	/// </summary>
	public CoroutineUtility.Trigger openMarket = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger openPeopleList = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger openHouseOfChiefs = new CoroutineUtility.Trigger();
	// rankings
	public CoroutineUtility.Trigger worldRanking = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger countryRanking = new CoroutineUtility.Trigger();
	// friends
	public CoroutineUtility.Trigger addFriend = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger delFriend = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger practice = new CoroutineUtility.Trigger();
	/// <summary>The friend the last practice was asked against.</summary>
	public FriendInfoObject practiceFriend;
	// guilds to join
	public CoroutineUtility.Trigger searchGuild = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger createGuild = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger joinGuild = new CoroutineUtility.Trigger();
	/// <summary>The guild whose join button was tapped last.</summary>
	public GuildSummaryInfoObject guildToJoin;
	// market
	public CoroutineUtility.Trigger exchangeDino = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger showPromote = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger marketPurchase = new CoroutineUtility.Trigger();
	// missions
	public CoroutineUtility.Trigger jumpToAnother = new CoroutineUtility.Trigger();
	// house of chiefs
	public CoroutineUtility.Trigger hocAssist = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger hocLog = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger hocMarket = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger hocRefresh = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger hocBuyTime = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger hocInfo = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger hocExpiryOut = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger hocPutDino = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger hocRemoveDino = new CoroutineUtility.Trigger();

	/// <summary>
	/// Caches the runtime singletons, turns this object's box collider into a full-screen tap
	/// catcher that feeds exit, wires the buttons of the generic dialogs to triggers and hides
	/// them, then lets the dedicated dialogs initialize themselves.
	/// </summary>
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		windowManager = WindowManager.getRuntime();
		cameraCtrl = CameraControl.getRuntime();

		// The collider starts disabled so it blocks nothing until startControlFlow enables it.
		UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());
		collider2D = GetComponent<Collider2D>();
		collider2D.enabled = false;
		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnTapDelegateList += exit.turnOn;
		listener.OnPressEndDelegateList += exit.turnOn;

		if (mainMenuDialog != null) {
			mainMenuDialog.initialize();
			wire(mainMenuDialog.transform, "FriendButton", openFriend);
			wire(mainMenuDialog.transform, "MarketButton", openMarket);
			wire(mainMenuDialog.transform, "PeopleButton", openPeopleList);
			wire(mainMenuDialog.transform, "HocButton", openHouseOfChiefs);
			wire(mainMenuDialog.transform, "ButtonCancel", exit);
			mainMenuDialog.hide();
		}
		if (rankingDialog != null) {
			rankingDialog.initialize();
			// The adder is found again by the same path in rankingFlowControl, so the
			// "ScrollField" child must keep this name.
			rankingDialog.transform.Find("ScrollField").GetComponent<RankingDialogScrollAdder>().initializingAdder();
			wire(rankingDialog.transform, "WorldTab", worldRanking);
			wire(rankingDialog.transform, "CountryTab", countryRanking);
			wire(rankingDialog.transform, "ButtonCancel", exit);
			wire(rankingDialog.transform, "ButtonBack", back);
			rankingDialog.hide();
		}
		if (guildRecommandDialog != null) {
			guildRecommandDialog.initialize();
			// Unlike the ranking adder, this adder is handed this object.
			guildRecommandDialog.transform.Find("ScrollField").GetComponent<GuildRecommandScrollAdder>().initializingAdder(this);
			guildRecommandDialog.transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildRecommand", "title"));
			guildRecommandDialog.transform.Find("SearchButton/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildRecommand", "search"));
			guildRecommandDialog.transform.Find("CreateButton/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "createGuild", "title"));
			wire(guildRecommandDialog.transform, "SearchButton", searchGuild);
			wire(guildRecommandDialog.transform, "CreateButton", createGuild);
			wire(guildRecommandDialog.transform, "ButtonCancel", exit);
			guildRecommandDialog.hide();
		}
		// These dialogs wire their own buttons; only null checks guard them here.
		if (friendDialog != null) friendDialog.initialize();
		if (marketDialog != null) marketDialog.initialize();
		if (peopleListDialog != null) peopleListDialog.initialize();
		if (houseOfChiefsDialog != null) houseOfChiefsDialog.initialize();
		if (timeLimitedMissionDialog != null) timeLimitedMissionDialog.initialize();
		if (villagerStatusDialog != null) villagerStatusDialog.initialize();
	}

	/// <summary>
	/// A missing child or a child without a listener is skipped silently, so that button just never
	/// fires its trigger. Both a tap and a press-end turn the trigger on.
	/// </summary>
	static void wire(Transform parent, string child, CoroutineUtility.Trigger trigger)
	{
		Transform t = parent.Find(child);
		if (t == null || t.GetComponent<UIEventListener>() == null) {
			return;
		}
		UIEventListener listener = t.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += trigger.turnOn;
		listener.OnPressEndDelegateList += trigger.turnOn;
	}

	/// <summary>
	/// Requests are dropped while a flow is running or when no parameter is given. param[1] is an
	/// optional start page for friend (default list) and market (default market1); for example
	/// (market, MarketPages.hocPage), as pushed by the house of chiefs, opens the market on its hoc
	/// page.
	/// </summary>
	public override void open(params object[] param)
	{
		if (flowControlInAction || param == null || param.Length == 0) {
			return;
		}
		switch ((MenuDialogEntry)param[0]) {
		case MenuDialogEntry.main:
			StartCoroutine(mainMenuFlowControl());
			break;
		case MenuDialogEntry.mission:
			StartCoroutine(missionFlowControl());
			break;
		case MenuDialogEntry.friend:
			StartCoroutine(friendFlowControl(param.Length > 1 ? (FriendDialog.FriendPages)param[1] : FriendDialog.FriendPages.list));
			break;
		case MenuDialogEntry.market:
			StartCoroutine(marketFlowControl(param.Length > 1 ? (MarketDialog.MarketPages)param[1] : MarketDialog.MarketPages.market1));
			break;
		case MenuDialogEntry.peopleList:
			StartCoroutine(peopleListFlowControl());
			break;
		case MenuDialogEntry.houseOfChiefs:
			StartCoroutine(houseOfChiefsFlowControl());
			break;
		case MenuDialogEntry.ranking:
			StartCoroutine(rankingFlowControl());
			break;
		case MenuDialogEntry.guild:
			StartCoroutine(guildFlowControl());
			break;
		}
	}

	/// <summary>
	/// Clearing the three leave triggers first stops one left over from the previous flow from
	/// ending this one on its first check.
	/// </summary>
	void startControlFlow()
	{
		next.reset();
		back.reset();
		exit.reset();
		flowControlInAction = true;
		collider2D.enabled = true;
		windowManager.hideNaviBars();
		// peopleListFlowControl restores this same filter value after the villager status dialog.
		cameraCtrl.showFilter(-5f);
	}

	/// <summary>
	/// flowControlInAction is cleared before the stack is acted on, so when openLastDialog reopens
	/// an entry of this group, open accepts it. next is checked before back, and exit or no trigger
	/// clears the stack.
	/// </summary>
	void endControlFlow()
	{
		flowControlInAction = false;
		collider2D.enabled = false;
		cameraCtrl.hideFilter();
		if (next.isOn()) {
			windowManager.openLastDialog();
		} else if (back.isOn()) {
			windowManager.popLastDialog();
			windowManager.openLastDialog();
		} else {
			windowManager.clearStack();
		}
		// The navigation bars come back only if nothing is showing after the stack step.
		if (!windowManager.isShowing()) {
			windowManager.showNaviBars();
		}
	}

	/// <summary>Waits until back or exit; back and next are set again for endControlFlow.</summary>
	bool leaving()
	{
		// Checked in the order back, exit, next. For example, an outside tap turns on exit, the
		// loop ends, and endControlFlow finds neither next nor back and clears the stack.
		if (back.isOn()) {
			back.turnOn();
			return true;
		}
		if (exit.isOn()) {
			return true;
		}
		if (next.isOn()) {
			next.turnOn();
			return true;
		}
		return false;
	}

	/// <summary>Goes on to another entry of this group, keeping this one to come back to.</summary>
	void goTo(params object[] param)
	{
		// The entry is stored under "menuDialogs", this group's key, so reopening it comes back to
		// this object's open.
		windowManager.Add("menuDialogs", param);
		next.turnOn();
	}

	/// <summary>
	/// The open triggers are not reset after goTo, because next already ends the loop on the next
	/// pass before they could be seen again.
	/// </summary>
	IEnumerator mainMenuFlowControl()
	{
		startControlFlow();
		openFriend.reset();
		openMarket.reset();
		openPeopleList.reset();
		openHouseOfChiefs.reset();
		mainMenuDialog.show();
		while (!leaving()) {
			if (openFriend.isOn()) {
				goTo(MenuDialogEntry.friend);
			} else if (openMarket.isOn()) {
				goTo(MenuDialogEntry.market);
			} else if (openPeopleList.isOn()) {
				goTo(MenuDialogEntry.peopleList);
			} else if (openHouseOfChiefs.isOn()) {
				goTo(MenuDialogEntry.houseOfChiefs);
			}
			yield return null;
		}
		mainMenuDialog.hide();
		endControlFlow();
	}

	/// <summary>The world ranking first (ranking type 1), the player's nation's on its tab (type 2).</summary>
	IEnumerator rankingFlowControl()
	{
		startControlFlow();
		RankingDialogScrollAdder adder = rankingDialog.transform.Find("ScrollField").GetComponent<RankingDialogScrollAdder>();
		// Turned on before the loop so the first pass loads the world list. If both tabs fire in
		// the same frame, world wins.
		worldRanking.turnOn();
		countryRanking.reset();
		rankingDialog.show();
		while (!leaving()) {
			bool world = worldRanking.isOn();
			if (world || countryRanking.isOn()) {
				int type = world ? 1 : 2;
				// Both tabs are reset before the request, so a tab tapped during the load is kept
				// and handled on the following pass.
				worldRanking.reset();
				countryRanking.reset();
				SystemDialog.showConnectingSplash();
				yield return StartCoroutine(dbManager.getRankingList(type));
				SystemDialog.hideConnectingSplash();
				adder.setRankingList(type == 1 ? dbManager.allPlayerRankingList : dbManager.countryRankingList);
				adder.updateInfo();
			}
			yield return null;
		}
		rankingDialog.hide();
		endControlFlow();
	}

	/// <summary>
	/// For a player without a guild: the recommended guilds, under the finds of a search by short
	/// name. A guild's join button asks to join it; create founds a guild once both its names are
	/// free, paid with coins or soul gems, and reads it, so that the guild sign leads into it.
	/// </summary>
	IEnumerator guildFlowControl()
	{
		startControlFlow();
		searchGuild.reset();
		createGuild.reset();
		joinGuild.reset();
		GuildRecommandScrollAdder adder = guildRecommandDialog.transform.Find("ScrollField").GetComponent<GuildRecommandScrollAdder>();
		// Clears the finds of an earlier search so the dialog opens with only the freshly read
		// recommendations.
		dbManager.searchGuildList.Clear();
		SystemDialog.showConnectingSplash();
		yield return StartCoroutine(dbManager.readBandRecommend());
		SystemDialog.hideConnectingSplash();
		adder.updateInfo();
		guildRecommandDialog.show();
		while (!leaving()) {
			if (searchGuild.isOn()) {
				searchGuild.reset();
				string shortName = string.Empty;
				yield return StartCoroutine(SystemDialog.inputDialog(dbManager.localeString("dialogs", "guildRecommand", "searchHint"), string.Empty, TouchScreenKeyboardType.Default, 8, x => { shortName = x; }));
				// An empty answer skips the search and leaves the list as it was.
				if (!string.IsNullOrEmpty(shortName)) {
					SystemDialog.showConnectingSplash();
					yield return StartCoroutine(dbManager.searchBand(shortName));
					SystemDialog.hideConnectingSplash();
					adder.updateInfo();
				}
			} else if (joinGuild.isOn()) {
				joinGuild.reset();
				// ok starts at -1, so anything but an explicit yes counts as no. asked stays false
				// unless addBand reports success, so the sent notice appears only after a request
				// went through.
				int ok = -1;
				yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "guildRecommand", "joinConfirm"), guildToJoin.name), x => { ok = x; }));
				bool asked = false;
				if (ok == YesNoDialog.yes) {
					SystemDialog.showConnectingSplash();
					yield return StartCoroutine(dbManager.addBand(guildToJoin.id, x => { asked = x; }));
					SystemDialog.hideConnectingSplash();
				}
				if (asked) {
					yield return StartCoroutine(SystemDialog.confirmDialog(string.Format(dbManager.localeString("dialogs", "guildRecommand", "joinSent"), guildToJoin.name)));
				}
			} else if (createGuild.isOn()) {
				createGuild.reset();
				yield return StartCoroutine(createGuildFlowControl());
				// An id of 0 or more after creation means the player now has a guild, so the
				// dialog for players without one is left.
				if (dbManager.guildSummary.id >= 0) {
					exit.turnOn();
				}
			}
			yield return null;
		}
		guildRecommandDialog.hide();
		endControlFlow();
	}

	/// <summary>
	/// Asks for the guild's name and short name, checks both with the server, asks how to pay, and
	/// creates the guild. Every failure shows a message or just ends, leaving guildSummary as it
	/// was.
	/// </summary>
	IEnumerator createGuildFlowControl()
	{
		string name = string.Empty;
		string shortName = string.Empty;
		yield return StartCoroutine(SystemDialog.inputDialog(dbManager.localeString("dialogs", "createGuild", "nameHint"), string.Empty, TouchScreenKeyboardType.Default, 16, x => { name = x; }));
		yield return StartCoroutine(SystemDialog.inputDialog(dbManager.localeString("dialogs", "createGuild", "shortNameHint"), string.Empty, TouchScreenKeyboardType.Default, 4, x => { shortName = x; }));
		// Either name empty, including a cancelled input, ends here before any server call.
		if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(shortName)) {
			yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "createGuild", "bandAndTagNameNullOrEmpty")));
			yield break;
		}
		bool nameFree = false;
		bool shortNameFree = false;
		SystemDialog.showConnectingSplash();
		yield return StartCoroutine(dbManager.checkBandName(name, x => { nameFree = x; }));
		yield return StartCoroutine(dbManager.checkShortName(shortName, x => { shortNameFree = x; }));
		SystemDialog.hideConnectingSplash();
		if (!nameFree || !shortNameFree) {
			// A taken name takes precedence: nameFree false gives "bandNameUsed" whatever the
			// short name's state, and only nameFree true with shortNameFree false gives
			// "shortNameUsed".
			yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "createGuild", nameFree ? "shortNameUsed" : "bandNameUsed")));
			yield break;
		}
		int pay = -1;
		yield return StartCoroutine(SystemDialog.yesNoCancelDialog(string.Format(dbManager.localeString("dialogs", "createGuild", "payConfirm"), name, shortName), x => { pay = x; },
			dbManager.localeString("dialogs", "createGuild", "payCoin"), dbManager.localeString("dialogs", "createGuild", "paySoulGem")));
		if (pay == YesNoCancelDialog.cancel) {
			yield break;
		}
		bool created = false;
		SystemDialog.showConnectingSplash();
		// yes pays with coins and any other answer that is not cancel pays with soul gems. The
		// second callback is a no-op.
		yield return StartCoroutine(dbManager.createBand(name, shortName, (int)(pay == YesNoCancelDialog.yes ? ResourceType.Coin : ResourceType.SoulGem), x => { created = x; }, x => { }));
		if (created) {
			// The summary is read only on success, still under the splash, and guildFlowControl
			// then checks its id.
			yield return StartCoroutine(dbManager.readGuildSummary());
		}
		SystemDialog.hideConnectingSplash();
	}

	IEnumerator missionFlowControl()
	{
		startControlFlow();
		jumpToAnother.reset();
		// The dialog is told whether the window manager's animation trigger is on. The other
		// dialogs opened below are told the same.
		timeLimitedMissionDialog.open(windowManager.animationTrigger.isOn());
		while (!leaving()) {
			// Runs the dialog's own per-frame work before the trigger is checked on each pass.
			yield return StartCoroutine(timeLimitedMissionDialog.updateInFlowControl());
			if (jumpToAnother.isOn()) {
				// The mission's own place is reached by leaving the menu.
				exit.turnOn();
				break;
			}
			yield return null;
		}
		timeLimitedMissionDialog.close();
		endControlFlow();
	}

	IEnumerator friendFlowControl(FriendDialog.FriendPages page)
	{
		startControlFlow();
		addFriend.reset();
		delFriend.reset();
		practice.reset();
		// The friend dialog's open is a coroutine and finishes before the loop polls any trigger.
		yield return StartCoroutine(friendDialog.open(windowManager.animationTrigger.isOn(), page));
		while (!leaving()) {
			if (addFriend.isOn()) {
				addFriend.reset();
				// The target comes from the recommend page, while delete and practice take theirs
				// from the list page.
				FriendInfoObject target = friendDialog.friendRecommandPage.target;
				int ok = -1;
				yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "friendList", "addFriendConfirm"), target.name), x => { ok = x; }));
				if (ok == YesNoDialog.yes) {
					SystemDialog.showConnectingSplash();
					yield return StartCoroutine(dbManager.addFriend(target.showId));
					SystemDialog.hideConnectingSplash();
					friendDialog.updateInfo();
				}
			} else if (delFriend.isOn()) {
				delFriend.reset();
				FriendInfoObject target = friendDialog.friendListPage.target;
				int ok = -1;
				yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "friendList", "deleteFriendConfirm"), target.name), x => { ok = x; }));
				if (ok == YesNoDialog.yes) {
					SystemDialog.showConnectingSplash();
					yield return StartCoroutine(dbManager.deleteFriend(target.showId));
					// After a delete the list is read again before refreshing. After an add, only
					// updateInfo runs.
					yield return StartCoroutine(dbManager.readFriendList());
					SystemDialog.hideConnectingSplash();
					friendDialog.updateInfo();
				}
			} else if (practice.isOn()) {
				practice.reset();
				// The friend's village is read as the opponent of a friend battle, which the
				// opponent screen shows next.
				practiceFriend = friendDialog.friendListPage.target;
				SystemDialog.showConnectingSplash();
				yield return StartCoroutine(dbManager.readFriendPvp(practiceFriend.showId));
				SystemDialog.hideConnectingSplash();
				// The opponent screen is pushed only when both the PvP set and the enemy tribe
				// were read; otherwise the friend dialog stays open.
				if (dbManager.pvpSetInfoObject != null && dbManager.enemyTribeInfo != null) {
					windowManager.Add("pvpDialogs", PvPDialogs.PvPDialogEntry.opponentSelect);
					next.turnOn();
				}
			}
			yield return null;
		}
		friendDialog.close();
		endControlFlow();
	}

	IEnumerator marketFlowControl(MarketDialog.MarketPages page)
	{
		startControlFlow();
		exchangeDino.reset();
		showPromote.reset();
		marketPurchase.reset();
		SystemDialog.showConnectingSplash();
		// The market is read before the dialog opens, so its pages show current slots.
		yield return StartCoroutine(dbManager.readMarket());
		SystemDialog.hideConnectingSplash();
		marketDialog.open(windowManager.animationTrigger.isOn(), page);
		while (!leaving()) {
			if (exchangeDino.isOn()) {
				exchangeDino.reset();
				ItemInfoObject piece = marketDialog.dinoPieceReadyToExchange;
				int ok = -1;
				yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "market", "exchangeConfirm"), dbManager.getItemName(piece.type)), x => { ok = x; }));
				if (ok == YesNoDialog.yes) {
					// The blocker covers the dialog from the request until after the exchange
					// animation, and updateInfo runs only when the exchange succeeded.
					marketDialog.enableBlocker();
					SystemDialog.showConnectingSplash();
					bool done = false;
					yield return StartCoroutine(dbManager.exchangeDinoPieces(piece.type, x => { done = x; }));
					SystemDialog.hideConnectingSplash();
					if (done && marketDialog.dinoExchangePage.activatedItem != null) {
						// The exchanged dino's row counts its pieces down while the blocker stays up.
						yield return StartCoroutine(marketDialog.dinoExchangePage.activatedItem.startExchangeAnimation());
					}
					marketDialog.disableBlocker();
					if (done) {
						marketDialog.updateInfo();
					}
				}
			} else if (showPromote.isOn()) {
				showPromote.reset();
				// The description id is the promoted dino's id plus 1000; for example
				// promoteDinoID 3 reads item 1003.
				yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.getItemDesc(marketDialog.promoteDinoID + 1000)));
			} else if (marketPurchase.isOn()) {
				marketPurchase.reset();
				MarketItemInfoObject item = marketDialog.marketItemToPurchase;
				int ok = -1;
				yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "market", "buyConfirm"), dbManager.getItemName(item.item.type), item.resourceAmount), x => { ok = x; }));
				if (ok == YesNoDialog.yes) {
					SystemDialog.showConnectingSplash();
					yield return StartCoroutine(dbManager.buyMarketItem(item));
					SystemDialog.hideConnectingSplash();
					// Refreshes whether or not the purchase succeeded.
					marketDialog.updateInfo();
				}
			}
			yield return null;
		}
		marketDialog.close();
		endControlFlow();
	}

	IEnumerator peopleListFlowControl()
	{
		startControlFlow();
		peopleListDialog.open(windowManager.animationTrigger.isOn());
		while (!leaving()) {
			// This flow polls the dialog's detailPeople field rather than a trigger. Clearing it
			// before the status dialog runs keeps the same villager from being opened again on the
			// next pass.
			if (peopleListDialog.detailPeople != null) {
				People people = peopleListDialog.detailPeople;
				peopleListDialog.detailPeople = null;
				// Raises the filter while the status dialog is over the list and puts back the
				// value startControlFlow set.
				cameraCtrl.showFilter(-8f);
				yield return StartCoroutine(villagerStatusDialogFlowControl(people));
				cameraCtrl.showFilter(-5f);
				peopleListDialog.updateInfo();
			}
			yield return null;
		}
		peopleListDialog.close();
		endControlFlow();
	}

	IEnumerator houseOfChiefsFlowControl()
	{
		startControlFlow();
		hocAssist.reset();
		hocLog.reset();
		hocMarket.reset();
		hocRefresh.reset();
		hocInfo.reset();
		hocBuyTime.reset();
		hocExpiryOut.reset();
		hocPutDino.reset();
		hocRemoveDino.reset();
		houseOfChiefsDialog.open(windowManager.animationTrigger.isOn());
		bool expired = false;
		while (!leaving()) {
			// Runs before any trigger is checked, on every pass.
			houseOfChiefsDialog.updateInFlowControl();
			// Expiry is checked before the other triggers, so it wins over any of them fired in
			// the same frame.
			if (hocExpiryOut.isOn()) {
				// The pass ran out: the house closes and the expiry dialog offers a new one.
				expired = true;
				exit.turnOn();
				break;
			}
			if (hocAssist.isOn()) {
				hocAssist.reset();
				houseOfChiefsDialog.changePage(HouseOfChiefsDialog.PageType.Assistance);
			} else if (hocLog.isOn()) {
				hocLog.reset();
				houseOfChiefsDialog.changePage(HouseOfChiefsDialog.PageType.AssistedLog);
			} else if (hocRefresh.isOn()) {
				hocRefresh.reset();
				houseOfChiefsDialog.updateInfo();
			} else if (hocMarket.isOn()) {
				hocMarket.reset();
				// Leaves the house for the market on its hoc page; the house is reopened when the
				// market flow ends through back.
				goTo(MenuDialogEntry.market, MarketDialog.MarketPages.hocPage);
			} else if (hocInfo.isOn()) {
				hocInfo.reset();
				yield return StartCoroutine(houseOfChiefsDialog.openHocInfoDialog());
			} else if (hocBuyTime.isOn()) {
				hocBuyTime.reset();
				// Pushes the store group's hoc store and leaves through next, so endControlFlow
				// opens it.
				windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.hocStore);
				next.turnOn();
			} else if (hocPutDino.isOn() || hocRemoveDino.isOn()) {
				// Placing a dino is done in the dino info dialog itself; the page shows the result.
				hocPutDino.reset();
				hocRemoveDino.reset();
				houseOfChiefsDialog.updateInfo();
			}
			yield return null;
		}
		houseOfChiefsDialog.close();
		endControlFlow();
		if (expired) {
			// Shown only after endControlFlow, once the house has closed and the stack has been
			// cleared.
			yield return StartCoroutine(SystemDialog.hocExpiredDialog());
		}
	}

	/// <summary>The villager status dialog over whatever dialog runs this; returns when it closes.</summary>
	public IEnumerator villagerStatusDialogFlowControl(People people)
	{
		// Calls neither startControlFlow nor endControlFlow, so the caller keeps its own collider,
		// filter and stack state.
		yield return StartCoroutine(villagerStatusDialog.open(people));
	}

	/// <summary>
	/// Asks the player for the tribe's name, starting from defaultText, and stores it with the
	/// member data. secretKey names the kind of reset for the server.
	/// </summary>
	public IEnumerator accountResetDialogFlowControl(string defaultText, string secretKey)
	{
		string name = string.Empty;
		// An empty answer falls back to defaultText. With a non-empty default the loop ends after
		// one pass; with an empty one the player is asked again until a name is given.
		while (string.IsNullOrEmpty(name)) {
			yield return StartCoroutine(SystemDialog.inputDialog(dbManager.localeString("dialogs", "accountReset", "inputName"), defaultText, TouchScreenKeyboardType.Default, 16, x => { name = x; }));
			if (string.IsNullOrEmpty(name)) {
				name = defaultText;
			}
		}
		dbManager.userInfo.nameInfo.nameStr = name;
		dbManager.updateMemberData();
	}
}
