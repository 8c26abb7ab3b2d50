/*
 * Tests for the store, market and totem draw screens. Each test starts a game against a GameServer
 * from Play.StartGame and drives the UI with taps, drags and waits. It then checks three things:
 * the call lines that server recorded, the tribe figures held by DatabaseManager, and which
 * dialogs are hiding. A test can swap in its own reply through Play.Replies, either as literal
 * JSON or as an edited copy of a file read from the replies folder under AppContext.BaseDirectory.
 * The paid-buy tests set UnityPurchasing.paid to true, and Dispose puts it back to false so the
 * next test starts unpaid.
 */
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test and calls Dispose after it, so the server field
    /// and the paid flag are reset between tests.
    /// </summary>
    public class StoreTests : IDisposable
    {
        /// <summary>
        /// Set by each test when it starts the game. It stays null if the test fails before that,
        /// which Dispose allows for with ?.
        /// </summary>
        GameServer server;

        public void Dispose()
        {
            // The flag is reset before the server is disposed, so it is cleared even if that
            // dispose throws.
            UnityEngine.Purchasing.UnityPurchasing.paid = false;
            server?.Dispose();
        }

        /// <summary>
        /// Removes every &lt;...&gt; tag from the TextMeshEx's text so labels compare as plain
        /// strings. For example, "&lt;b&gt;450&lt;/b&gt;" becomes "450".
        /// </summary>
        static string Text(TextMeshEx t) => System.Text.RegularExpressions.Regex.Replace(t.textMesh.text, "<[^>]*>", "");

        /// <summary>
        /// Each recorded call is the API name, a space, then the request JSON (see the
        /// soulGemToCoin check below). Matching on api + " " keeps a longer API name that starts
        /// with the same text out of the result. The matches are copied with ToArray while the lock
        /// is held, so the array does not change afterwards.
        /// </summary>
        static string[] Calls(GameServer s, string api) { lock (s.Calls) return s.Calls.Where(c => c.StartsWith(api + " ")).ToArray(); }

        [Fact]
        public void TheStoreOpensWithItsDataAndClosesAtTheCancelButton()
        {
            server = Play.StartGame();
            // Ten seconds let the game finish loading before any dialog is opened.
            Host.Wait(10);
            // What the menu navi bar's store button opens.
            WindowManager.getRuntime().open("storeDialogs", StoreDialogs.StoreDialogEntry.shop);
            // Opening the shop entry should fetch the deposits and the cash item list, each
            // exactly once.
            Host.Wait(3);
            Assert.Single(Calls(server, "MessageAction/readDeposits"));
            Assert.Single(Calls(server, "CashflowAction/readItemList"));
            Assert.False(GameObject.Find("WindowManager/StoreDialogs/StoreDialog").GetComponent<StoreDialog>().isHiding());
            PlayerHost.Player.Tap("WindowManager/StoreDialogs/StoreDialog/ButtonCancel");
            // Five frames are enough for the cancel tap to hide the dialog. With nothing else
            // open, WindowManager then reports nothing showing.
            Host.Frames(5);
            Assert.True(GameObject.Find("WindowManager/StoreDialogs/StoreDialog").GetComponent<StoreDialog>().isHiding());
            Assert.False(WindowManager.getRuntime().isShowing());
        }

        [Fact]
        public void TheMenuBarsStoreButtonOpensTheHotSaleAndEachEntryItsPage()
        {
            server = Play.StartGame();
            Host.Wait(10);
            // This path goes through the real navi bar button rather than WindowManager.open, and
            // should reach the same dialog with event 1 selected.
            Play.Tap(UnityEngine.Object.FindObjectOfType<MenuNaviBar>().storeBtn.gameObject);
            Host.Wait(3);
            StoreDialog store = GameObject.Find("WindowManager/StoreDialogs/StoreDialog").GetComponent<StoreDialog>();
            Assert.False(store.isHiding());
            Assert.Equal(1, store.selectedEventId);
            Assert.Single(Calls(server, "CashflowAction/readItemList"));
            // The dialog is closed before each reopen so that every open in the loop is checked
            // from a hidden state.
            PlayerHost.Player.Tap("WindowManager/StoreDialogs/StoreDialog/ButtonCancel");
            Host.Frames(5);
            // The cash store selects the first soul gem event, the token store the coin event, the monthly
            // entry the monthly pass.
            foreach (var (entry, id) in new[] { (StoreDialogs.StoreDialogEntry.cashStore, 1), (StoreDialogs.StoreDialogEntry.tokenStore, 4), (StoreDialogs.StoreDialogEntry.hocStore, 11) })
            {
                // Each entry reopens the same StoreDialog instance that store still refers to, so
                // selectedEventId shows the entry's choice.
                WindowManager.getRuntime().open("storeDialogs", entry);
                Host.Wait(2);
                Assert.False(store.isHiding());
                Assert.Equal(id, store.selectedEventId);
                PlayerHost.Player.Tap("WindowManager/StoreDialogs/StoreDialog/ButtonCancel");
                Host.Frames(5);
                Assert.True(store.isHiding());
            }
            // Four reads: one for the navi bar open and one for each of the three entries, so
            // every open fetches the deposits again. The item list was asserted as fetched only
            // once before the loop.
            Assert.Equal(4, Calls(server, "MessageAction/readDeposits").Length);
        }

        /// <summary>The token store's coin offer (1000 coins for 20 soul gems) is tapped and the spending confirmed.</summary>
        static void BuyCoins()
        {
            WindowManager.getRuntime().open("storeDialogs", StoreDialogs.StoreDialogEntry.tokenStore);
            Host.Wait(2);
            // The coin offer is a clone under the coin page. Tapping it raises a confirm dialog,
            // which needs a few frames before its YesButton can be found.
            PlayerHost.Player.Tap("WindowManager/StoreDialogs/StoreDialog/PageField/StoreCoinPage(Clone)/CoinShopDisplay(Clone)");
            Host.Frames(5);
            PlayerHost.Player.Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            // Two seconds let the reply arrive and be applied before the caller checks anything.
            Host.Wait(2);
        }

        [Fact]
        public void SoulGemsBuyCoinsAndARefusedBuyShowsTheServersMessageAndChangesNothing()
        {
            server = Play.StartGame();
            Host.Wait(10);
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            int coins = tribe.coin, soulGems = tribe.soulGem;
            BuyCoins();
            // The request names only the item, coins_small. The price and amount come back from
            // the server, and the tribe figures below are checked against them.
            Assert.Equal("CashflowAction/soulGemToCoin {\"itemId\":\"coins_small\"}", Assert.Single(Calls(server, "CashflowAction/soulGemToCoin")));
            Assert.Equal(coins + 1000, tribe.coin);
            Assert.Equal(soulGems - 20, tribe.soulGem);
            // The status bar follows the figures.
            StatusBar bar = GameObject.Find("StatusBar").GetComponent<StatusBar>();
            Assert.Equal((coins + 1000) + "/" + (soulGems - 20), Text(bar.coinLabel) + "/" + Text(bar.soulGemLabel));

            // A second game is started with a refusal reply for the same API. The first server is
            // disposed here because the field is about to be overwritten.
            server.Dispose();
            // The refusal has isSuccess false and carries its message in responseType. The client
            // is expected to put that message in a ConfirmDialog.
            server = Play.StartGame(Play.Replies(("CashflowAction/soulGemToCoin", "{\"isSuccess\": false, \"responseType\": {\"type\": 301, \"message\": \"Not for sale\"}}")));
            Host.Wait(10);
            // The tribe object is read again because the restarted game holds a new one.
            tribe = DatabaseManager.getRuntime().tribeInfo;
            coins = tribe.coin;
            BuyCoins();
            // StartsWith allows the dialog to add text after the server's message.
            Assert.StartsWith("Not for sale", Text(GameObject.Find("ConfirmDialog(Clone)/Label").GetComponent<TextMeshEx>()));
            Assert.Equal(coins, tribe.coin);
        }

        [Fact]
        public void APaidBuyOfSoulGemsIsVerifiedByTheServerAndAddsTheGems()
        {
            server = Play.StartGame();
            Host.Wait(10);
            // With paid set, the purchase step succeeds, so the client goes on to send the receipt
            // to the server. The unpaid tests at the end show what happens without it.
            UnityEngine.Purchasing.UnityPurchasing.paid = true;
            WindowManager.getRuntime().open("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
            Host.Wait(3);
            int soulGems = DatabaseManager.getRuntime().tribeInfo.soulGem;
            // Only one soul gem offer is visible on the cash store page, and Single fails if there
            // are more.
            Play.Tap(UnityEngine.Object.FindObjectsOfType<SoulStoneShopDisplay>().Single(d => !d.isHiding()).gameObject);
            Host.Wait(2);
            // The receipt call names the product and the deposit event. depositId is sent as the
            // string "1".
            string call = Assert.Single(Calls(server, "CashflowAction/purchaseGoogleProducts"));
            Assert.Contains("\"productId\":\"gems_small\"", call);
            Assert.Contains("\"depositId\":\"1\"", call);
            // After a verified buy, the pending deposit id is cleared to -1. The rejected-receipt
            // test below shows it staying 1 instead.
            Assert.Equal(-1, DatabaseManager.getRuntime().currentDepositId);
            // The gems are checked only after the success dialog is dismissed with OK.
            PlayerHost.Player.Tap("ConfirmDialog(Clone)/OkButton");
            Host.Frames(5);
            // A first buy gives the first-buy gift (20), not the offer (10).
            Assert.Equal(soulGems + 20, DatabaseManager.getRuntime().tribeInfo.soulGem);
        }

        [Fact]
        public void APaidMonthlyPassAddsItsSoulGemsAndLengthensThePass()
        {
            server = Play.StartGame();
            Host.Wait(10);
            // Paid as in the soul gem buy, so the monthly pass purchase reaches the server.
            UnityEngine.Purchasing.UnityPurchasing.paid = true;
            WindowManager.getRuntime().open("storeDialogs", StoreDialogs.StoreDialogEntry.hocStore);
            Host.Wait(3);
            DatabaseManager db = DatabaseManager.getRuntime();
            // The monthly entry shows exactly one StoreMonthlyPage, and it must be visible.
            StoreMonthlyPage page = Assert.Single(UnityEngine.Object.FindObjectsOfType<StoreMonthlyPage>());
            Assert.False(page.isHiding());
            // Price from the cash item list; total = refund 300 + 30 days x 5 daily soul gems.
            Assert.Equal("USD 4.99", Text(page.buyLabel[0]));
            Assert.Equal("450", Text(page.totalNumber[0]));
            int soulGems = db.tribeInfo.soulGem;
            // Tier1's BuyButton is the tier whose price label and total were checked above.
            Play.Tap(page.transform.Find("Tier1/BuyButton").gameObject);
            Host.Wait(2);
            string call = Assert.Single(Calls(server, "CashflowAction/purchaseGoogleProducts"));
            Assert.Contains("\"productId\":\"monthly_1\"", call);
            Assert.Contains("\"depositId\":\"11\"", call);
            // Only the 300 refund arrives at once. The 150 daily gems in the total are not added
            // by the buy.
            Assert.Equal(soulGems + 300, db.tribeInfo.soulGem);
            // A 30-day pass gives an endTime about 30 days of milliseconds ahead. The one-day
            // range allows for time spent during the test and any rounding of the end time.
            Assert.InRange(db.tribeInfo.hocMemberInfo.endTime - DatabaseManager.now, 29 * DatabaseManager.millisecondsPerDay, 30 * DatabaseManager.millisecondsPerDay);
            // Once the pass is active, the page shows its remaining-time panel.
            Assert.False(page.timePanel.isHiding());
        }

        /// <summary>Starts the game, opens the store's promotions and gives the panel of the event with this title.</summary>
        StorePromotionDisplay OpenThePromotionsAt(string title, params string[] replyFolders)
        {
            // The extra strings are passed on to Play.StartGame unchanged. With none, the game
            // starts on the default replies.
            server = Play.StartGame(replyFolders);
            Host.Wait(10);
            WindowManager.getRuntime().open("storeDialogs", StoreDialogs.StoreDialogEntry.shop);
            Host.Wait(3);
            // The promotion button switches the open store dialog to its list of promotion panels.
            PlayerHost.Player.Tap("WindowManager/StoreDialogs/StoreDialog/PromotionButton");
            Host.Frames(3);
            // Single requires exactly one panel with this title, so the titles used by the callers
            // must be unique in the replies.
            return UnityEngine.Object.FindObjectsOfType<StorePromotionDisplay>().Single(d => Text(d.mainTitleLabel) == title);
        }

        [Fact]
        public void APromotionShowsItsProgressAndABoxOpensItsRewards()
        {
            StorePromotionDisplay promotion = OpenThePromotionsAt("Refill bonus");
            Assert.False(promotion.isHiding());
            // The panel (the last of the list) opens collapsed; scrolled to, a tap on it shows the progress.
            Assert.True(promotion.promotionProgress.isHiding());
            // Dragging the scroll field by 0, 8 brings the last panel into view so the tap reaches
            // it.
            Play.Drag(GameObject.Find("WindowManager/StoreDialogs/StoreDialog/PromotionScrollField"), 0, 8);
            Host.Wait(2);
            Play.Tap(promotion.gameObject);
            Host.Frames(3);
            Assert.False(promotion.promotionProgress.isHiding());
            // 200 refilled of 100, 300, 600: the first box is got, the bar is at (1 + 100/200) / 3.
            Assert.Contains("200", Text(promotion.currentSoulNumLabel));
            // Compared to three decimal places. With 200 refilled, the first box (100) is reached
            // and the bar is halfway from 100 to 300, so it sits at (1 + 0.5) / 3 = 0.5.
            Assert.Equal(0.5f, promotion.promotionProgressBar.hp, 3);
            // The boxes are sorted by x so the arrays below read left to right.
            var boxes = promotion.promotionProgressBar.GetComponentsInChildren<StorePromotionRewardBoxDisplay>().OrderBy(b => b.transform.position.x).ToArray();
            Assert.Equal(new[] { "RewardBoxGot", "RewardBox", "LastRewardBox" }, boxes.Select(b => b.GetComponent<SpriteRenderer>().sprite.name));
            // The last condition's box is labelled "Max" rather than its 600.
            Assert.Equal(new[] { "100", "300", "Max" }, boxes.Select(b => Text(b.transform.Find("Label").GetComponent<TextMeshEx>())));
            // This is the box for the 300 condition, which has not been reached yet; tapping it
            // still opens its reward info.
            Play.Tap(boxes[1].gameObject);
            Host.Frames(5);
            StorePromotionRewardInfoDialog info = GameObject.Find("WindowManager/StoreDialogs/StorePromotionRewardInfoDialog").GetComponent<StorePromotionRewardInfoDialog>();
            Assert.False(info.isHiding());
            // Only gift displays with a local z below 10 are counted. Each one is written as type
            // "x" amount, so "2x30" means type 2, amount 30.
            var gifts = info.GetComponentsInChildren<PvEGiftDisplay>().Where(g => g.transform.localPosition.z < 10).Select(g => g.gift.type + "x" + g.gift.amount);
            Assert.Equal(new[] { "2x30", "1x500" }, gifts);
            PlayerHost.Player.Tap("WindowManager/StoreDialogs/StorePromotionRewardInfoDialog/ButtonCancel");
            Host.Frames(5);
            Assert.True(info.isHiding());
            // Closing the reward info leaves the store dialog open underneath.
            Assert.False(GameObject.Find("WindowManager/StoreDialogs/StoreDialog").GetComponent<StoreDialog>().isHiding());
        }

        [Fact]
        public void APromotionWhoseOnlyConditionIsReachedShowsAFullBar()
        {
            // The default static data is read from the replies folder and edited as text.
            string statics = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "StaticAction", "readStaticData.json"));
            // 200 refilled of a single condition 100.
            StorePromotionDisplay promotion = OpenThePromotionsAt("Refill bonus", Play.Replies(("StaticAction/readStaticData", statics.Replace("\"conditions\": [100, 300, 600]", "\"conditions\": [100]"))));
            Assert.False(promotion.isHiding());
            // 200 refilled against a single condition of 100 is twice the goal, but the bar shows
            // 1, not 2.
            Assert.Equal(1f, promotion.promotionProgressBar.hp, 3);
        }

        [Fact]
        public void AStorePagesPanelAmongThePromotionsOpensItsRewardInfoAtCheckReward()
        {
            // A store page's own panel ("Soul gems") also appears in the promotion list.
            StorePromotionDisplay gems = OpenThePromotionsAt("Soul gems");
            // The first tap expands the panel so that its check-reward button can be tapped.
            Play.Tap(gems.gameObject);
            Host.Frames(3);
            Play.Tap(gems.checkRewardButton.gameObject);
            Host.Frames(5);
            Transform info = GameObject.Find("WindowManager/StoreDialogs/StorePromotionRewardInfoDialog").transform;
            Assert.False(info.GetComponent<StorePromotionRewardInfoDialog>().isHiding());
            // The info dialog's title carries the panel's title.
            Assert.Equal("Soul gems", Text(info.Find("Title/Label").GetComponent<TextMeshEx>()));
        }

        [Fact]
        public void TheMarketTabsShowTheirSlotsAndCurrency()
        {
            server = Play.StartGame();
            Host.Wait(10);
            // The market is reached here from the main menu rather than by opening it directly.
            Play.Tap(UnityEngine.Object.FindObjectOfType<MenuNaviBar>().menuBtn.gameObject);
            PlayerHost.Player.Tap("WindowManager/MenuDialogs/MainMenuDialog/MarketButton");
            Host.Wait(2);
            // Opening the market reads it from the server once.
            Assert.Single(Calls(server, "MarketAction/readMarket"));
            MarketDialog market = GameObject.Find("WindowManager/MenuDialogs/MarketDialog").GetComponent<MarketDialog>();
            Assert.False(market.isHiding());
            Assert.Equal(MarketDialog.MarketPages.market1, market.curPage);
            // Each market tab sets the status bar to the currency its slots are paid in: friendly
            // points on the first tab.
            Assert.Equal(DatabaseManager.ItemType.friendlyPoint, WindowManager.getRuntime().statusBar.field);
            Assert.Equal("x10", Text(market.transform.Find("MarketPage/Slot0/Amount").GetComponent<TextMeshEx>()));
            // Slot1 shows its Sold marker, and slot 2 is hidden entirely.
            Assert.True(market.transform.Find("MarketPage/Slot1/Sold").gameObject.activeSelf);
            Assert.True(market.transform.Find("MarketPage/Slot2").GetComponent<UIIcon>().isHiding());
            // The second tab shows the slots from field 8 for summon points.
            PlayerHost.Player.Tap("WindowManager/MenuDialogs/MarketDialog/Tab2");
            Host.Frames(3);
            Assert.Equal(MarketDialog.MarketPages.market2, market.curPage);
            // Summon points for the second tab, whose first slot shows a 20% discount.
            Assert.Equal(DatabaseManager.ItemType.summonPoint, WindowManager.getRuntime().statusBar.field);
            Assert.Equal("x30", Text(market.transform.Find("MarketPage/Slot0/Amount").GetComponent<TextMeshEx>()));
            Assert.Equal("-20%", Text(market.transform.Find("MarketPage/Slot0/Discount").GetComponent<TextMeshEx>()));
            // The exchange tab replaces the slot page with the dino exchange page.
            PlayerHost.Player.Tap("WindowManager/MenuDialogs/MarketDialog/ExchangeTab");
            Host.Frames(3);
            Assert.True(market.marketPage.isHiding());
            Assert.False(market.dinoExchangePage.isHiding());
        }

        [Fact]
        public void AMarketSlotIsBoughtOnceForItsPrice()
        {
            server = Play.StartGame();
            Host.Wait(10);
            // Opened directly through WindowManager, which lands on the first market tab.
            WindowManager.getRuntime().open("menuDialogs", MenuDialogs.MenuDialogEntry.market);
            Host.Wait(2);
            DatabaseManager db = DatabaseManager.getRuntime();
            int soulGems = db.tribeInfo.soulGem, coins = db.tribeInfo.coin;
            // A slot already bought asks nothing.
            PlayerHost.Player.Tap("WindowManager/MenuDialogs/MarketDialog/MarketPage/Slot1");
            Host.Frames(3);
            Assert.Null(GameObject.Find("YesNoDialog(Clone)"));
            // An unbought slot asks for confirmation in a YesNoDialog before buying.
            PlayerHost.Player.Tap("WindowManager/MenuDialogs/MarketDialog/MarketPage/Slot0");
            Host.Frames(3);
            PlayerHost.Player.Tap("YesNoDialog(Clone)/YesButton");
            Host.Wait(1);
            // The request carries only the slot's field index, 0.
            Assert.Equal("MarketAction/buyItem {\"field\":0}", Assert.Single(Calls(server, "MarketAction/buyItem")));
            // Slot 0 gives 10 soul gems for 100 coins.
            Assert.Equal(soulGems + 10, db.tribeInfo.soulGem);
            Assert.Equal(coins - 100, db.tribeInfo.coin);
            Assert.True(GameObject.Find("WindowManager/MenuDialogs/MarketDialog/MarketPage/Slot0/Sold").activeSelf);
            // Tapping the now-sold slot again sends no second buy.
            PlayerHost.Player.Tap("WindowManager/MenuDialogs/MarketDialog/MarketPage/Slot0");
            Host.Frames(3);
            Assert.Single(Calls(server, "MarketAction/buyItem"));
        }

        [Fact]
        public void DinoPiecesAreExchangedWithTheCountingAnimation()
        {
            // The default tribe reply is read and edited as text.
            string tribe = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "TribalAction", "readTribalInfo.json"));
            // The default tribe with 25 pieces of dino 1 in its backpack.
            var backpack = new System.Text.RegularExpressions.Regex("\"backpack\": *\\[");
            // If a backpack exists, the 25 pieces of item 1001 are put first in it, with only one
            // replacement. Otherwise a backpack key holding that entry is added at the start of
            // the tribe object.
            tribe = backpack.IsMatch(tribe) ? backpack.Replace(tribe, "\"backpack\": [{\"itemId\": 1001, \"amount\": 25}, ", 1)
                : tribe.Replace("\"tribe\": {", "\"tribe\": {\"backpack\": [{\"itemId\": 1001, \"amount\": 25}], ");
            server = Play.StartGame(Play.Replies(("TribalAction/readTribalInfo", tribe)));
            Host.Wait(10);
            // The third argument opens the market straight on its dino exchange page.
            WindowManager.getRuntime().open("menuDialogs", MenuDialogs.MenuDialogEntry.market, MarketDialog.MarketPages.dinoExchange);
            Host.Wait(2);
            MarketDinoExchangeDisplay row = Assert.Single(UnityEngine.Object.FindObjectsOfType<MarketDinoExchangeDisplay>());
            // Pieces held over pieces needed: 25 of 20.
            Assert.Equal("25/20", row.progressLabel.text);
            Play.Tap(row.exchangeBtn.gameObject);
            Host.Frames(3);
            PlayerHost.Player.Tap("YesNoDialog(Clone)/YesButton");
            // Ten frames let the Yes tap send the exchange and start the animation.
            Host.Frames(10);
            Assert.Contains("\"itemId\":1001", Assert.Single(Calls(server, "MarketAction/exchangeDino")));
            MarketDinoExchangeAnimation anim = UnityEngine.Object.FindObjectOfType<MarketDinoExchangeAnimation>();
            Assert.True(anim.isPlaying);
            // The counting animation is placed on the row it belongs to.
            Assert.Equal(row.transform.position, anim.transform.position);
            Host.Wait(2);
            Assert.False(anim.isPlaying);
            // After the animation, 25 - 20 = 5 pieces remain, both on the label and in the
            // backpack.
            Assert.Equal("5/20", row.progressLabel.text);
            Assert.Equal(5, DatabaseManager.getRuntime().tribeInfo.backpack.Single(i => i.type == 1001).amount);
            // With 5 of 20, another exchange is not possible, so the button is disabled.
            Assert.False(row.exchangeBtn.enabled);
        }

        [Fact]
        public void TheTotemListsTheDrawsOpenNow()
        {
            server = Play.StartGame();
            Host.Wait(10);
            // Tapping the totem opens its edit dialog, showing the draw page.
            PlayerHost.Player.Tap("Totem(Clone)/SLGTotem(Clone)");
            Host.Frames(5);
            TotemEditDialog totem = GameObject.Find("WindowManager/HouseDialogs/TotemEditDialog").GetComponent<TotemEditDialog>();
            Assert.False(totem.gachaPage.isHiding());
            // The past draw is left out.
            GachaDisplay draw = Assert.Single(totem.gachaPage.GetComponentsInChildren<GachaDisplay>());
            Assert.Equal(1, draw.data.id);
            Assert.False(draw.isHiding());
            Assert.Equal("Dino summon", Text(draw.title));
            // One draw costs 30. A batch of ten costs 270, nine times the single price.
            Assert.Equal("30", draw.summon1ResourceLbl.text);
            Assert.Equal("270", draw.summon10ResourceLbl.text);
            Assert.False(draw.summon10Btn.isHiding());
            // The star tag shows as its picture; a soul gem draw has the soul gem background.
            Assert.Equal("", Text(draw.subtitle));
            Assert.Equal("OneToFourStar", draw.subtitleImg.sprite.name);
            Assert.Equal("SoulgemBG", draw.background.sprite.name);
        }

        [Fact]
        public void ADrawPaysItsSoulGemsAndGivesWhatTheServerDrew()
        {
            server = Play.StartGame();
            Host.Wait(10);
            PlayerHost.Player.Tap("Totem(Clone)/SLGTotem(Clone)");
            Host.Frames(5);
            TotemEditDialog totem = GameObject.Find("WindowManager/HouseDialogs/TotemEditDialog").GetComponent<TotemEditDialog>();
            // The single draw shown on the page, as checked in the previous test.
            GachaDisplay draw = totem.gachaPage.GetComponentsInChildren<GachaDisplay>().Single();
            DatabaseManager db = DatabaseManager.getRuntime();
            int soulGems = db.tribeInfo.soulGem;
            Play.Tap(draw.summon10Btn.gameObject);
            Host.Frames(5);
            // The batch (270 soul gems) is more than the tribe has: the store is offered, declined, nothing is drawn.
            Assert.Null(GameObject.Find("ConfirmSpendSoulgemDialog(Clone)"));
            PlayerHost.Player.Tap("YesNoDialog(Clone)/NoButton");
            Host.Frames(5);
            // Declining the store sends no draw.
            Assert.Empty(Calls(server, "GachaAction/draw"));
            // A single draw at 30 is affordable, so it goes through the spend confirmation.
            Play.Tap(draw.summon1Btn.gameObject);
            Host.Frames(5);
            PlayerHost.Player.Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Host.Wait(1);
            // The request names the draw and the count.
            Assert.Equal("GachaAction/draw {\"drawId\":1,\"count\":1}", Assert.Single(Calls(server, "GachaAction/draw")));
            // The totem dialog hides while the drawn result is shown.
            Assert.True(totem.isHiding());
            Assert.Equal(soulGems - 30, db.tribeInfo.soulGem);
            // The server's reply puts 3 pieces of item 1001 in the backpack.
            Assert.Equal(3, db.tribeInfo.backpack.Single(i => i.type == 1001).amount);
            PlayerHost.Player.Tap("ConfirmDialog(Clone)/OkButton");
            Host.Frames(5);
            // Dismissing the result brings the totem dialog back.
            Assert.False(totem.isHiding());
            // Taken up, the offer opens the store's soul gem page.
            Play.Tap(draw.summon10Btn.gameObject);
            Host.Frames(5);
            PlayerHost.Player.Tap("YesNoDialog(Clone)/YesButton");
            Host.Wait(3);
            // Accepting the offer still sends no draw. The count stays at the one from the single
            // draw.
            Assert.Single(Calls(server, "GachaAction/draw"));
            // The store opens on event 1, the first soul gem event.
            Assert.Equal(1, GameObject.Find("WindowManager/StoreDialogs/StoreDialog").GetComponent<StoreDialog>().selectedEventId);
        }

        [Fact]
        public void AReceiptTheServerRejectsAddsNothingAndStaysPending()
        {
            // Every receipt sent in this test is refused with this message.
            server = Play.StartGame(Play.Replies(("CashflowAction/purchaseGoogleProducts",
                "{\"isSuccess\": false, \"responseType\": {\"type\": 301, \"message\": \"Receipt not valid\"}}")));
            Host.Wait(10);
            // Paid, so the receipt does reach the server and is refused there.
            UnityEngine.Purchasing.UnityPurchasing.paid = true;
            WindowManager.getRuntime().open("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
            Host.Wait(3);
            DatabaseManager db = DatabaseManager.getRuntime();
            int soulGems = db.tribeInfo.soulGem;
            Play.Tap(UnityEngine.Object.FindObjectsOfType<SoulStoneShopDisplay>().Single(d => !d.isHiding()).gameObject);
            Host.Wait(2);
            Assert.Single(Calls(server, "CashflowAction/purchaseGoogleProducts"));
            // The server's refusal, then the page's failure.
            Assert.StartsWith("Receipt not valid", Text(GameObject.Find("ConfirmDialog(Clone)/Label").GetComponent<TextMeshEx>()));
            PlayerHost.Player.Tap("ConfirmDialog(Clone)/OkButton");
            Host.Frames(5);
            // A second ConfirmDialog follows, carrying the page's own failure text.
            Assert.Equal("購買失敗", Text(GameObject.Find("ConfirmDialog(Clone)/Label").GetComponent<TextMeshEx>()));
            PlayerHost.Player.Tap("ConfirmDialog(Clone)/OkButton");
            Host.Frames(5);
            // After the second OK, no confirm dialog is left showing.
            Assert.True(GameObject.Find("ConfirmDialog(Clone)").GetComponent<UIComponent>().isHiding());
            Assert.Equal(soulGems, db.tribeInfo.soulGem);
            // The refused deposit stays pending as id 1, unlike the -1 after a verified buy.
            Assert.Equal(1, db.currentDepositId);
        }

        [Fact]
        public void AGemPackBoughtBeforeGivesItsOfferNotItsFirstBuyGift()
        {
            string deposits = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "MessageAction", "readDeposits.json"));
            // An empty memberCash is replaced with a record of gems_small bought once, so the pack
            // counts as bought before.
            server = Play.StartGame(Play.Replies(("MessageAction/readDeposits", deposits.Replace("\"memberCash\":[]", "\"memberCash\":[{\"itemId\":\"gems_small\",\"num\":1}]"))));
            Host.Wait(10);
            UnityEngine.Purchasing.UnityPurchasing.paid = true;
            WindowManager.getRuntime().open("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
            Host.Wait(3);
            int soulGems = DatabaseManager.getRuntime().tribeInfo.soulGem;
            Play.Tap(UnityEngine.Object.FindObjectsOfType<SoulStoneShopDisplay>().Single(d => !d.isHiding()).gameObject);
            Host.Wait(2);
            PlayerHost.Player.Tap("ConfirmDialog(Clone)/OkButton");
            Host.Frames(5);
            // The pack gives its offer of 10, not the 20 of the first-buy test.
            Assert.Equal(soulGems + 10, DatabaseManager.getRuntime().tribeInfo.soulGem);
        }

        [Fact]
        public void ATabSelectsItsEventAndShowsItsPage()
        {
            server = Play.StartGame();
            Host.Wait(10);
            WindowManager.getRuntime().open("storeDialogs", StoreDialogs.StoreDialogEntry.shop);
            Host.Wait(3);
            StoreDialog store = GameObject.Find("WindowManager/StoreDialogs/StoreDialog").GetComponent<StoreDialog>();
            // Only visible tabs are taken, sorted top to bottom by descending y.
            var tabs = UnityEngine.Object.FindObjectsOfType<StoreNavigationDisplay>().Where(t => !t.isHiding()).OrderByDescending(t => t.transform.position.y).ToArray();
            // The tab titles are plain TextMesh, not TextMeshEx, so the tags are stripped inline
            // here instead of through Text.
            Assert.Equal(new[] { "Soul gems", "More gems", "Starter pack", "Coins", "Monthly pass" }, tabs.Select(t => System.Text.RegularExpressions.Regex.Replace(t.transform.Find("Title").GetComponent<TextMesh>().text, "<[^>]*>", "")));
            Assert.Equal(1, store.selectedEventId);
            // The second tab, "More gems", selects event 2.
            Play.Tap(tabs[1].gameObject);
            Host.Frames(3);
            Assert.Equal(2, store.selectedEventId);
            // One page per event, the selected one's alone shown; the package event has a package page.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<StoreSoulGemPage>(), p => !p.isHiding());
            // Two soul gem pages exist for the two soul gem events, but only the selected one is
            // visible.
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<StoreSoulGemPage>().Length);
            Assert.True(Assert.Single(UnityEngine.Object.FindObjectsOfType<StorePackagePage>()).isHiding());
            // Back on the first tab its offer shows again.
            Play.Tap(tabs[0].gameObject);
            Host.Frames(3);
            // + "" turns itemId into a string whatever its type, for comparing with "gems_small".
            Assert.Equal("gems_small", Assert.Single(UnityEngine.Object.FindObjectsOfType<SoulStoneShopDisplay>(), d => !d.isHiding()).infoObject.itemId + "");
        }

        [Fact]
        public void ABuyOfSoulGemsFailsWhileTheStoreIsUnpaid()
        {
            // paid stays false, as Dispose leaves it, so the purchase step fails.
            server = Play.StartGame();
            Host.Wait(10);
            WindowManager.getRuntime().open("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
            Host.Wait(3);
            int soulGems = DatabaseManager.getRuntime().tribeInfo.soulGem;
            Play.Tap(UnityEngine.Object.FindObjectsOfType<SoulStoneShopDisplay>().Single(d => !d.isHiding()).gameObject);
            Host.Wait(2);
            // The failure is reported in a ConfirmDialog, and nothing is sent to the server.
            Assert.NotNull(GameObject.Find("ConfirmDialog(Clone)"));
            Assert.Empty(Calls(server, "CashflowAction/purchaseGoogleProducts"));
            Assert.Equal(soulGems, DatabaseManager.getRuntime().tribeInfo.soulGem);
        }

        [Fact]
        public void ABuyOfAPackageFailsWhileTheStoreIsUnpaid()
        {
            server = Play.StartGame();
            Host.Wait(10);
            // The plain number 3 is passed as the entry instead of an enum value. The package page
            // is then the page shown.
            WindowManager.getRuntime().open("storeDialogs", 3);
            Host.Wait(3);
            int soulGems = DatabaseManager.getRuntime().tribeInfo.soulGem;
            StorePackagePage page = Assert.Single(UnityEngine.Object.FindObjectsOfType<StorePackagePage>());
            Assert.False(page.isHiding());
            Play.Tap(page.transform.Find("BuyButton").gameObject);
            Host.Wait(2);
            Assert.NotNull(GameObject.Find("ConfirmDialog(Clone)"));
            Assert.Empty(Calls(server, "CashflowAction/purchaseGoogleProducts"));
            Assert.Equal(soulGems, DatabaseManager.getRuntime().tribeInfo.soulGem);
        }
    }
}
