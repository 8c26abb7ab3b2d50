using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StoreTests : IDisposable
    {
        GameServer server;

        public void Dispose() => server?.Dispose();

        static string[] Calls(GameServer s, string api) { lock (s.Calls) return s.Calls.Where(c => c.StartsWith(api + " ")).ToArray(); }

        [Fact]
        public void TheStoreOpensWithItsDataAndClosesAtTheCancelButton()
        {
            server = Play.StartGame();
            Host.Wait(10);
            // What the menu navi bar's store button opens.
            WindowManager.getRuntime().open("storeDialogs", StoreDialogs.StoreDialogEntry.shop);
            Host.Wait(3);
            Assert.Single(Calls(server, "MessageAction/readDeposits"));
            Assert.Single(Calls(server, "CashflowAction/readItemList"));
            Assert.False(GameObject.Find("WindowManager/StoreDialogs/StoreDialog").GetComponent<StoreDialog>().isHiding());
            PlayerHost.Player.Tap("WindowManager/StoreDialogs/StoreDialog/ButtonCancel");
            Host.Frames(5);
            Assert.True(GameObject.Find("WindowManager/StoreDialogs/StoreDialog").GetComponent<StoreDialog>().isHiding());
            Assert.False(WindowManager.getRuntime().isShowing());
        }

        [Fact]
        public void ATabSelectsItsEventAndShowsItsPage()
        {
            server = Play.StartGame();
            Host.Wait(10);
            WindowManager.getRuntime().open("storeDialogs", StoreDialogs.StoreDialogEntry.shop);
            Host.Wait(3);
            StoreDialog store = GameObject.Find("WindowManager/StoreDialogs/StoreDialog").GetComponent<StoreDialog>();
            var tabs = UnityEngine.Object.FindObjectsOfType<StoreNavigationDisplay>().Where(t => !t.isHiding()).OrderByDescending(t => t.transform.position.y).ToArray();
            Assert.Equal(new[] { "Soul gems", "More gems", "Starter pack" }, tabs.Select(t => System.Text.RegularExpressions.Regex.Replace(t.transform.Find("Title").GetComponent<TextMesh>().text, "<[^>]*>", "")));
            Assert.Equal(1, store.selectedEventId);
            Play.Tap(tabs[1].gameObject);
            Host.Frames(3);
            Assert.Equal(2, store.selectedEventId);
            // One page per event, the selected one's alone shown; the package event has a package page.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<StoreSoulGemPage>().Where(p => !p.isHiding()));
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<StoreSoulGemPage>().Length);
            Assert.True(Assert.Single(UnityEngine.Object.FindObjectsOfType<StorePackagePage>()).isHiding());
        }

        [Fact]
        public void ABuyOfSoulGemsFailsWhileTheStoreIsUnpaid()
        {
            server = Play.StartGame();
            Host.Wait(10);
            WindowManager.getRuntime().open("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
            Host.Wait(3);
            int soulGems = DatabaseManager.getRuntime().tribeInfo.soulGem;
            Play.Tap(UnityEngine.Object.FindObjectsOfType<SoulStoneShopDisplay>().Single(d => !d.isHiding()).gameObject);
            Host.Wait(2);
            Assert.NotNull(GameObject.Find("ConfirmDialog(Clone)"));
            Assert.Empty(Calls(server, "CashflowAction/purchaseGoogleProducts"));
            Assert.Equal(soulGems, DatabaseManager.getRuntime().tribeInfo.soulGem);
        }

        [Fact]
        public void ABuyOfAPackageFailsWhileTheStoreIsUnpaid()
        {
            server = Play.StartGame();
            Host.Wait(10);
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
