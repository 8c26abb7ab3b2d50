/*
 * Drives the game with taps, drags and typed text to check the screens reached from a dino zoo:
 * the zoo dialog, leveling with tributes, the dino list, growing, evolving, battle items, runes,
 * warriors, and an avatar bench scene. Each test boots a new game through Play.StartGame and keeps
 * the returned server in the field, so Dispose shuts it down after the test. It waits for the
 * village to load, then taps UI objects found by hierarchy path. The asserts read label text with
 * rich-text tags stripped, the runtime DatabaseManager's tribe data, and the request lines the
 * server recorded. Helpers such as ChooseTriForRex, OpenDinoList, OpenRunes and OpenWarriors
 * replay the usual opening taps. Tap and TapCell run three frames after each tap, so a dialog has
 * finished showing before the next step looks for it.
 */
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit creates a new instance of the class for each test and calls Dispose after it, so the
    /// server field only ever holds that one test's game.
    /// </summary>
    public class DinoTests : IDisposable
    {
        /// <summary>
        /// Set by each test, or by its opening helper, from Play.StartGame; it stays null if a test
        /// fails before booting, and the null-conditional call in Dispose allows for that.
        /// </summary>
        GameServer server;

        public void Dispose() => server?.Dispose();

        static GameObject Find(string path) => GameObject.Find(path);

        /// <summary>
        /// Strips every &lt;...&gt; tag with the regex, so asserts compare plain words; for example
        /// "&lt;b&gt;Lv.3&lt;/b&gt;" reads "Lv.3". A path that finds no object, or an object
        /// without a TextMesh, ends the test with an exception.
        /// </summary>
        static string Text(string path) => System.Text.RegularExpressions.Regex.Replace(Find(path).GetComponent<TextMesh>().text, "<[^>]*>", "");

        [Fact]
        public void TappingAZooShowsItsDino()
        {
            server = Play.StartGame();
            // Runs the game long enough for the village and its zoo to load before the first tap;
            // most tests open with this same wait.
            Host.Wait(17);
            ZooEditDialog dialog = Find("WindowManager/HouseDialogs/ZooEditDialog").GetComponent<ZooEditDialog>();
            // The edit dialog already exists at boot but is hidden, so the assert after the tap
            // shows that the tap itself brought it up.
            Assert.True(dialog.isHiding());
            PlayerHost.Player.Tap("DinoZoo(Clone)");
            // Three frames let the dialog's show step run before its state and labels are read.
            Host.Frames(3);
            // The tribe's dino in zoo 1 is at level 3.
            Assert.False(dialog.isHiding());
            Assert.Equal("Lv.3", Text("WindowManager/HouseDialogs/ZooEditDialog/DinoLevel"));
        }

        [Fact]
        public void TheZoosDinoOpensItsLeveling()
        {
            server = Play.StartGame();
            Host.Wait(17);
            PlayerHost.Player.Tap("DinoZoo(Clone)");
            // The leveling dialog is created as a clone under DinoDialogs, which is why its paths
            // end in "(Clone)".
            PlayerHost.Player.Tap("WindowManager/HouseDialogs/ZooEditDialog/LevelingButton");
            Host.Frames(3);
            // No tributes yet: the level stays, nothing to pay, the hint asks for tributes.
            Assert.Equal("LV3", Text("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/Level"));
            Assert.Equal("0", Text("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/Cost"));
            Assert.NotNull(Find("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/TributeDinoArea/Hint"));
            // Confirming without a tribute asks first whether to level for no experience.
            PlayerHost.Player.Tap("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/ConfirmButton");
            Host.Frames(3);
            // The question dialog is created at the scene root, not under WindowManager, so it is
            // found by its bare clone name.
            Assert.False(Find("YesNoDialog(Clone)").GetComponent<YesNoDialog>().isHiding());
        }

        [Fact]
        public void TheTributeAreaListsTheOtherDinos()
        {
            server = Play.StartGame();
            Host.Wait(17);
            PlayerHost.Player.Tap("DinoZoo(Clone)");
            PlayerHost.Player.Tap("WindowManager/HouseDialogs/ZooEditDialog/LevelingButton");
            Host.Frames(3);
            // Tapping the empty tribute area opens the dino list, in which tributes are chosen.
            PlayerHost.Player.Tap("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/TributeDinoArea");
            Host.Frames(3);
            DinoListDialog list = Find("WindowManager/DinoDialogs/DinoListDialog(Clone)").GetComponent<DinoListDialog>();
            Assert.False(list.isHiding());
            // The dino being levelled is no tribute of its own: only Tri is listed, of the tribe's two dinos.
            Assert.Equal(new[] { 2 }, list.shownDinos.Select(d => d.id));
            Assert.Equal("LV2", Text("WindowManager/DinoDialogs/DinoListDialog(Clone)/ScrollField/ScrollFieldContent/DinoCell(Clone)/Level"));
            // The count covers all of the tribe's dinos, Rex included, against a limit of 10, even
            // though only one cell is listed.
            Assert.Equal("2/10", Text("WindowManager/DinoDialogs/DinoListDialog(Clone)/Count"));
        }

        [Fact]
        public void ADinoInTheListShowsItsInfo()
        {
            server = Play.StartGame();
            Host.Wait(17);
            PlayerHost.Player.Tap("DinoZoo(Clone)");
            PlayerHost.Player.Tap("WindowManager/HouseDialogs/ZooEditDialog/LevelingButton");
            Host.Frames(3);
            PlayerHost.Player.Tap("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/TributeDinoArea");
            Host.Frames(3);
            PlayerHost.Player.Tap("WindowManager/DinoDialogs/DinoListDialog(Clone)/ScrollField/ScrollFieldContent/DinoCell(Clone)/DinoInfoButton");
            Host.Frames(3);
            const string info = "WindowManager/DinoDialogs/DinoInfoDialog(Clone)/DinoInfoArea/";
            Assert.False(Find("WindowManager/DinoDialogs/DinoInfoDialog(Clone)").GetComponent<DinoInfoDialog>().isHiding());
            // Tri, species 1 at level 2, soul level 1: HP goes up a straight line from level 1 (100) to level 30 (1000), 131, and 5% a soul level more.
            Assert.Equal("NO.001", Text(info + "ID"));
            Assert.Equal("LV:2", Text(info + "Level"));
            // Working the comment's line through: 100 + (2 - 1) x 900 / 29 = 131.03, and 131.03 x
            // 1.05 = 137.6, which shows as 137, so the value is cut rather than rounded.
            Assert.Equal("HP:137", Text(info + "HP"));
        }

        [Fact]
        public void AChosenTributeGivesItsExpForCoins()
        {
            server = Play.StartGame();
            Host.Wait(17);
            PlayerHost.Player.Tap("DinoZoo(Clone)");
            PlayerHost.Player.Tap("WindowManager/HouseDialogs/ZooEditDialog/LevelingButton");
            Host.Frames(3);
            PlayerHost.Player.Tap("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/TributeDinoArea");
            Host.Frames(3);
            // Tapping the cell only selects it and leaves the list open; the selection is then
            // read back as a list of ids.
            PlayerHost.Player.Tap("WindowManager/DinoDialogs/DinoListDialog(Clone)/ScrollField/ScrollFieldContent/DinoCell(Clone)");
            Assert.Equal(new[] { 2 }, Find("WindowManager/DinoDialogs/DinoListDialog(Clone)").GetComponent<DinoListDialog>().selectedDino);
            // OK hands the selected tributes back to the leveling dialog, which then recomputes
            // its cost.
            PlayerHost.Player.Tap("WindowManager/DinoDialogs/DinoListDialog(Clone)/OKButton");
            Host.Frames(3);
            // Tri (level 2, two stars) gives 20 x 2 x 2 = 80 exp for 80 coins.
            Assert.Equal("80", Text("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/Cost"));
            // 80 exp falls short of the 300 that Rex needs for level 4, so the previewed level
            // stays at LV3.
            Assert.Equal("LV3", Text("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/Level"));
        }

        const string Leveling = "WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/";

        /// <summary>
        /// Every tap through this helper is followed by three frames, so helpers can chain taps
        /// without any waits of their own.
        /// </summary>
        static void Tap(string path) { PlayerHost.Player.Tap(path); Host.Frames(3); }

        /// <summary>
        /// The call list is read under a lock on the list itself. Each recorded call is the api
        /// name, a space, then the request JSON. The trailing space keeps an api name from matching
        /// a longer one that begins with it. The result is null when no such call was made, and
        /// tests use that to show that a request was never sent.
        /// </summary>
        string LastCall(string api) { lock (server.Calls) return server.Calls.LastOrDefault(c => c.StartsWith(api + " ")); }

        /// <summary>From the start: Rex's zoo, its leveling, Tri chosen as the tribute.</summary>
        void ChooseTriForRex()
        {
            server = Play.StartGame();
            Host.Wait(17);
            Tap("DinoZoo(Clone)");
            Tap("WindowManager/HouseDialogs/ZooEditDialog/LevelingButton");
            // Each Tap has already run its frames, so every dialog opened here is showing before
            // the next tap reaches into it.
            Tap(Leveling + "TributeDinoArea");
            Tap("WindowManager/DinoDialogs/DinoListDialog(Clone)/ScrollField/ScrollFieldContent/DinoCell(Clone)");
            Tap("WindowManager/DinoDialogs/DinoListDialog(Clone)/OKButton");
        }

        [Fact]
        public void ConfirmingLevelingFeedsTheTributeForCoins()
        {
            ChooseTriForRex();
            Tap(Leveling + "ConfirmButton");
            // The wait lets the leveling request go out and its reply be applied to the runtime
            // data before the data is read.
            Host.Wait(5);
            DatabaseManager db = DatabaseManager.getRuntime();
            // resourceType 1 is the coin payment; the test below, which pays in gems, expects 2
            // instead.
            Assert.Equal("DinoAction/levelingDino {\"dino\":{\"id\":1},\"tributes\":[2],\"resourceType\":1}", LastCall("DinoAction/levelingDino"));
            // Rex (level 3, 300 exp to level 4) keeps Tri's 80 exp; Tri is gone; the leveling opens again with no tribute.
            Assert.Equal(new[] { 1 }, db.tribeInfo.dinos.Select(d => d.id));
            Assert.Equal(80, db.tribeInfo.dinos[0].exp);
            // 5000 - 80 = 4920: the tribe boots with 5000 coins and pays one coin per exp of the
            // tribute.
            Assert.Equal(4920, db.tribeInfo.coin);
            Assert.Equal("0", Text(Leveling + "Cost"));
            // The screen takes touches again: the tribute area opens the list.
            Tap(Leveling + "TributeDinoArea");
            // If the list opens, nothing from the request is still blocking touches on the
            // leveling screen.
            Assert.False(Find("WindowManager/DinoDialogs/DinoListDialog(Clone)").GetComponent<DinoListDialog>().isHiding());
        }

        [Fact]
        public void LevelingWithTooFewCoinsPaysGems()
        {
            ChooseTriForRex();
            DatabaseManager db = DatabaseManager.getRuntime();
            // The coins are cut on the runtime data after the tribute is chosen, so the shortfall
            // is only seen at confirmation.
            db.tribeInfo.coin = 50;
            Tap(Leveling + "ConfirmButton");
            // 80 coins are wanted, 50 held: 1 gem (a gem per 100 coins, rounded up) is asked instead.
            Assert.Equal("1", Text("ConfirmSpendSoulgemDialog(Clone)/CostLabel"));
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Host.Wait(5);
            Assert.EndsWith("\"resourceType\":2}", LastCall("DinoAction/levelingDino"));
            // The coins stay at 50, so a gem payment takes no coins at all; the gems drop from the
            // 50 the tribe boots with to 49.
            Assert.Equal(50, db.tribeInfo.coin);
            Assert.Equal(49, db.tribeInfo.soulGem);
        }
            const string List = "WindowManager/DinoDialogs/DinoListDialog(Clone)/";

        /// <summary>From the start: the dino list from Rex's zoo; cell 0 is Tri (the newest), cell 1 Rex.</summary>
        void OpenDinoList()
        {
            server = Play.StartGame();
            Host.Wait(17);
            Tap("DinoZoo(Clone)");
            Tap("WindowManager/HouseDialogs/ZooEditDialog/DinoListButton");
        }

        /// <summary>
        /// Cells all share the DinoCell(Clone) name, so a cell is taken by its order among the
        /// content's children instead; the list's order puts the newest dino at index 0.
        /// </summary>
        static void TapCell(int i) { Play.Tap(Find(List + "ScrollField/ScrollFieldContent").transform.GetChild(i).gameObject); Host.Frames(3); }

        [Fact]
        public void ReleasingADinoRemovesItFromTheList()
        {
            OpenDinoList();
            // Cell 0 is Tri, so the sale below must name dino 2.
            TapCell(0);
            Tap(List + "SellButton");
            // Releasing a dino asks first; only the Yes button sends the sale.
            Tap("YesNoDialog(Clone)/YesButton");
            Host.Frames(3);
            Assert.Equal("DinoAction/sellDino {\"dinos\":[2]}", LastCall("DinoAction/sellDino"));
            Assert.Equal(new[] { 1 }, Find(List).GetComponent<DinoListDialog>().shownDinos.Select(d => d.id));
            // The count falls with the tribe's dinos, while the limit stays at 10.
            Assert.Equal("1/10", Text(List + "Count"));
        }

        [Fact]
        public void LocatingADinoInAZooOpensTheZoo()
        {
            OpenDinoList();
            // Cell 1 is Rex, the dino that lives in the zoo.
            TapCell(1);
            Tap(List + "LocateButton");
            // Locating closes the list and shows the zoo's edit dialog with Rex's level, the same
            // view a tap on the zoo gives.
            Assert.True(Find(List).GetComponent<DinoListDialog>().isHiding());
            Assert.False(Find("WindowManager/HouseDialogs/ZooEditDialog").GetComponent<ZooEditDialog>().isHiding());
            Assert.Equal("Lv.3", Text("WindowManager/HouseDialogs/ZooEditDialog/DinoLevel"));
        }

        [Fact]
        public void BuyingDinoSpaceAddsFivePlacesForTenGems()
        {
            OpenDinoList();
            Tap(List + "BuySpaceButton");
            // The ten-gem price is shown for confirmation before anything is sent.
            Assert.Equal("10", Text("ConfirmSpendSoulgemDialog(Clone)/CostLabel"));
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Host.Frames(3);
            Assert.NotNull(LastCall("DinoAction/addDinoLimit"));
            // The limit rises from 10 to 15 while the tribe still has its two dinos.
            Assert.Equal("2/15", Text(List + "Count"));
            // 50 - 10 = 40 gems left.
            Assert.Equal(40, DatabaseManager.getRuntime().tribeInfo.soulGem);
        }
            [Fact]
        public void GrowingRaisesTheLevelCapWithTheZonesItem()
        {
            server = Play.StartGame();
            Host.Wait(17);
            Tap("DinoZoo(Clone)");
            Tap("WindowManager/HouseDialogs/ZooEditDialog/GrowingButton");
            const string growing = "WindowManager/DinoDialogs/DinoGrowingDialog(Clone)/";
            // Rex's cap is 10: zone 1 of a type-1 zoo wants item 501, of which the tribe has one.
            Assert.Equal("10", Text(growing + "MergeDinoInfo(Before)/Level"));
            // The label shows the new cap with its rise in brackets: 10 + 10 = 20.
            Assert.Equal("20(+10)", Text(growing + "MergeDinoInfo(After)/Level"));
            Tap(growing + "ConfirmButton");
            Host.Wait(5);
            Assert.Equal("DinoAction/growingDino {\"dino\":{\"id\":1}}", LastCall("DinoAction/growingDino"));
            DatabaseManager db = DatabaseManager.getRuntime();
            Assert.Equal(20, db.tribeInfo.dinos[0].curLevelCap);
            // The tribe's only item 501 is spent, and its entry leaves the backpack rather than
            // staying with an amount of 0, so the lookup returns null.
            Assert.Null(db.tribeInfo.backpack.Find(x => x.type == 501));
            // A successful grow closes the growing dialog.
            Assert.True(Find(growing.TrimEnd('/')).GetComponent<DinoGrowingDialog>().isHiding());
        }
            [Fact]
        public void ARuneSlotOfTheDinoInfoShowsItsValue()
        {
            OpenDinoList();
            // Child 1 of the list is Rex; its info button opens the info dialog for Rex rather
            // than selecting the cell.
            Play.Tap(Find(List + "ScrollField/ScrollFieldContent").transform.GetChild(1).Find("DinoInfoButton").gameObject);
            Host.Frames(3);
            // Rex wears rune 102, whose settings give 10 life.
            Tap("WindowManager/DinoDialogs/DinoInfoDialog(Clone)/RuneDisplay/Rune0");
            // The description is two lines split by a newline, compared exactly, localized words
            // included.
            Assert.Equal("生命符文\n生命 +10", Text("WindowManager/DinoDialogs/DinoInfoDialog(Clone)/RuneDisplay/RuneInfo0/Desc"));
        }
            [Fact]
        public void TheInfoToggleTurnsToTheSoulPageAndBack()
        {
            OpenDinoList();
            Play.Tap(Find(List + "ScrollField/ScrollFieldContent").transform.GetChild(1).Find("DinoInfoButton").gameObject);
            Host.Frames(3);
            const string info = "WindowManager/DinoDialogs/DinoInfoDialog(Clone)/";
            Tap(info + "ToggleButton");
            Assert.False(Find(info + "SoulInfoPage").GetComponent<DinoSoulInfoPage>().isHiding());
            // The main info area and the soul page take turns: showing one hides the other.
            Assert.True(Find(info + "DinoInfoArea").GetComponent<UIIcon>().isHiding());
            Tap(info + "ToggleButton");
            Assert.True(Find(info + "SoulInfoPage").GetComponent<DinoSoulInfoPage>().isHiding());
            // Rex, level 3 of 30, soul level 1: HP (100 + 2 x 900 / 29) x 1.05 = 170.
            Assert.Equal("HP:170", Text(info + "DinoInfoArea/HP"));
        }
            [Fact]
        public void EvolvingSpendsTheRelicAndTakesTheNextForm()
        {
            server = Play.StartGame();
            Host.Wait(17);
            Tap("DinoZoo(Clone)");
            Tap("WindowManager/HouseDialogs/ZooEditDialog/EvoluteButton");
            const string card = "WindowManager/DinoDialogs/DinoEvoluteDialog(Clone)/ScrollField/ScrollFieldContent/DinoEvoluteDisplay(Clone)/";
            // Species 1 becomes species 2 (three stars), which asks for one relic of the first kind; the tribe has one.
            Assert.Equal("1", Text(card + "DinoEvoReq_BG/Require1"));
            // Own1 must reach Require1 for the evolution to go ahead; here both are 1.
            Assert.Equal("1", Text(card + "DinoEvoReq_BG/Own1"));
            Tap(card + "Confirm");
            Host.Wait(5);
            Assert.Equal("DinoAction/evolutionDino {\"dino\":{\"id\":1}}", LastCall("DinoAction/evolutionDino"));
            DatabaseManager db = DatabaseManager.getRuntime();
            // Evolving keeps the dino's id 1 and changes only its species.
            Assert.Equal(2, db.tribeInfo.dinos.Find(d => d.id == 1).staticDataID);
            // The single relic of type 11 is spent, and its entry leaves the backpack.
            Assert.Null(db.tribeInfo.backpack.Find(x => x.type == 11));
            // The book entry for species 2 turns true once that form is reached.
            Assert.True(db.dinoBookList[2]);
        }
            const string Items = "WindowManager/DinoDialogs/BattleItemSelection(Clone)/";

        [Fact]
        public void ABattleItemDraggedIntoASlotIsSavedOnLeaving()
        {
            server = Play.StartGame();
            Host.Wait(17);
            Tap("DinoZoo(Clone)");
            Tap("WindowManager/HouseDialogs/ZooEditDialog/ItemButton");
            GameObject cell = Find(Items + "ScrollField/ScrollFieldContent/BattleItemCell(Clone)");
            // Play.Drag takes an offset and not a target, so the cell's position is subtracted
            // from the slot's to get it.
            Vector3 to = Find(Items + "SlotCollider0").transform.position - cell.transform.position;
            Play.Drag(cell, to.x, to.y);
            // The drag only changes the dialog; the new layout is sent when the dialog is left
            // through its back button.
            Tap(Items + "ButtonBack");
            // Rex's first slot is open, the other two locked; one of the two items 3006 goes in.
            Assert.Equal("DinoAction/changeBattleItem {\"dino\":{\"id\":1,\"battleItems\":[3006,-2,-2]}}", LastCall("DinoAction/changeBattleItem"));
            // The tribe held two of item 3006; equipping one leaves one in the backpack.
            Assert.Equal(1, DatabaseManager.getRuntime().tribeInfo.backpack.Find(x => x.type == 3006).amount);
        }

        [Fact]
        public void ALockedSlotIsUnlockedForGems()
        {
            server = Play.StartGame();
            Host.Wait(17);
            Tap("DinoZoo(Clone)");
            Tap("WindowManager/HouseDialogs/ZooEditDialog/ItemButton");
            // Tapping a locked slot offers to unlock it for gems instead of taking an item.
            Tap(Items + "SlotCollider1");
            // One slot is open already: the second costs 20 gems.
            Assert.Equal("20", Text("ConfirmSpendSoulgemDialog(Clone)/CostLabel"));
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Host.Frames(3);
            Assert.Equal("DinoAction/buyDinoBackpack {\"dinoId\":1}", LastCall("DinoAction/buyDinoBackpack"));
            DatabaseManager db = DatabaseManager.getRuntime();
            // The second slot turns from -2 to -1, open and empty, while the third stays locked.
            Assert.Equal(new[] { -1, -1, -2 }, db.tribeInfo.dinos[0].battleItems);
            // 50 - 20 = 30 gems left.
            Assert.Equal(30, db.tribeInfo.soulGem);
        }
            const string Runes = "WindowManager/DinoDialogs/RuneEditDialog(Clone)/";

        void OpenRunes()
        {
            server = Play.StartGame();
            Host.Wait(17);
            Tap("DinoZoo(Clone)");
            Tap("WindowManager/HouseDialogs/ZooEditDialog/RuneButton");
        }

        [Fact]
        public void ARuneDraggedOntoTheSlotsFillsTheFirstFreeOne()
        {
            OpenRunes();
            GameObject drager = Find(Runes + "ScrollField/ScrollFieldContent/BackpackRuneDisplay(Clone)/RuneDrager(Clone)");
            // The drop target is the whole rune display; the dialog itself picks the slot.
            Vector3 to = Find(Runes + "RuneDisplay").transform.position - drager.transform.position;
            Play.Drag(drager, to.x, to.y);
            // Rex wears rune 102; the backpack's rune 101 goes next to it, for nothing.
            Assert.Equal("DinoAction/regainRune {\"dino\":{\"id\":1,\"runeID\":[102,101,-1,-1,-1]},\"soulGem\":0}", LastCall("DinoAction/regainRune"));
            // The backpack held one rune 101, so its entry leaves the backpack once the rune is
            // worn.
            Assert.Null(DatabaseManager.getRuntime().tribeInfo.backpack.Find(x => x.type == 101));
        }

        [Fact]
        public void RegainingTheRunesPutsThemBackInTheBackpackForGems()
        {
            OpenRunes();
            // Removing takes off every worn rune at once and is sent straight away, with no
            // question first.
            Tap(Runes + "ButtonRemove");
            // Every slot becomes -1, and the removal charges 10 gems.
            Assert.Equal("DinoAction/regainRune {\"dino\":{\"id\":1,\"runeID\":[-1,-1,-1,-1,-1]},\"soulGem\":10}", LastCall("DinoAction/regainRune"));
            DatabaseManager db = DatabaseManager.getRuntime();
            Assert.Equal(1, db.tribeInfo.backpack.Find(x => x.type == 102).amount);
            // 50 - 10 = 40 gems left.
            Assert.Equal(40, db.tribeInfo.soulGem);
            // The backpack list now shows two runes, 101 and the returned 102.
            Assert.Equal(2, Find(Runes + "ScrollField/ScrollFieldContent").transform.childCount);
        }
            [Fact]
        public void AnArenaDinoShowsInTheArenaInfo()
        {
            server = Play.StartGame();
            Host.Wait(17);
            // The small world keeps no arena dino: one of species 501 joins the tribe here.
            DatabaseManager.getRuntime().tribeInfo.dinos.Add(new DinoDynamicInfoObject(LitJson.JsonMapper.ToObject("{\"id\":3,\"staticDataID\":501,\"level\":1,\"soulLevel\":1,\"curSkin\":501}")));
            Tap("DinoZoo(Clone)");
            Tap("WindowManager/HouseDialogs/ZooEditDialog/DinoListButton");
            Play.Tap(Find(List + "ScrollField/ScrollFieldContent").transform.GetChild(0).Find("DinoInfoButton").gameObject);
            Host.Frames(3);
            const string info = "WindowManager/DinoDialogs/ArenaDinoInfoDialog(Clone)/";
            // Arena species open their own ArenaDinoInfoDialog and not the DinoInfoDialog that
            // other dinos use.
            Assert.False(Find(info.TrimEnd('/')).GetComponent<ArenaDinoInfoDialog>().isHiding());
            Assert.Equal("NO.501", Text(info + "DinoInfoArea/ID"));
            // Level 1, soul level 1: HP 300 x 1.05, DPS 30 x 1.05 / 2 attacks a second.
            Assert.Equal("HP:315", Text(info + "DinoInfoArea/HP"));
            Assert.Equal("DPS:15.5", Text(info + "DinoInfoArea/DPS"));
            Tap(info + "ButtonCancel");
            // Cancel only hides the dialog, which stays in the scene.
            Assert.True(Find(info.TrimEnd('/')).GetComponent<ArenaDinoInfoDialog>().isHiding());
        }
            [Fact]
        public void ReleasingWithNoDinoChosenAsksNothingAndTheListGoesOn()
        {
            OpenDinoList();
            Tap(List + "SellButton");
            // With no dino chosen, neither Release nor Locate raises a question or closes the
            // list.
            Tap(List + "LocateButton");
            Assert.Null(GameObject.Find("YesNoDialog(Clone)"));
            Assert.False(Find(List).GetComponent<DinoListDialog>().isHiding());
            // The list still works after those taps: choosing a cell and releasing it goes through
            // as usual.
            TapCell(0);
            Tap(List + "SellButton");
            Tap("YesNoDialog(Clone)/YesButton");
            Assert.Equal("DinoAction/sellDino {\"dinos\":[2]}", LastCall("DinoAction/sellDino"));
        }

        const string Warriors = "WindowManager/DinoDialogs/WarriorSelection(Clone)/";

        /// <summary>
        /// The path is relative to the warrior dialog and leads to the first villager row in its
        /// simple layout; the expanded layout uses Complete in place of Simple.
        /// </summary>
        const string Ayla = "WarriorList/Content/WarriorSelectionDisplay(Clone)/PeopleInfoDisplay(Clone)/Simple/";

        /// <summary>From the start, Ayla a soldier (profession 1) at 40 stamina, the tribe's only one: the zoo's warriors.</summary>
        void OpenWarriors(Func<string, string> edit = null)
        {
            // The recorded tribe reply is read from the replies folder copied beside the test
            // binaries.
            string tribe = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "TribalAction", "readTribalInfo.json"));
            // The caller's edit runs before the profession swap, so it must leave the swapped run
            // of text intact.
            if (edit != null) tribe = edit(tribe);
            // Replace needs the exact run of text, spaces included; if nothing matches, the tribe
            // is served unchanged.
            server = Play.StartGame(Play.Replies(("TribalAction/readTribalInfo", tribe.Replace("\"profession\": 104, \"maxStamina\": 100, \"stamina\": 100", "\"profession\": 1, \"maxStamina\": 100, \"stamina\": 40"))));
            Host.Wait(17);
            Tap("DinoZoo(Clone)");
            Tap("WindowManager/HouseDialogs/ZooEditDialog/WarriorButton");
        }

        [Fact]
        public void AVillagerDraggedOntoTheZoosDinoIsEquippedOnLeaving()
        {
            OpenWarriors();
            GameObject villager = Find(Warriors + Ayla + "Villager");
            // Slot1 is the first of Rex's villager slots.
            Vector3 to = Find(Warriors + "Slot1").transform.position - villager.transform.position;
            Play.Drag(villager, to.x, to.y);
            Tap(Warriors + "ButtonBack");
            // Ayla is person 2; she fills the first slot and the second stays -1.
            Assert.Equal("DinoAction/changeEquipPeopleIds {\"dinoId\":1,\"equipPeopleIds\":[2,-1]}", LastCall("DinoAction/changeEquipPeopleIds"));
            // The local data links Ayla to Rex once the change is sent.
            Assert.Equal(1, DatabaseManager.getRuntime().tribeInfo.people.Find(p => p.id == 2).getDino().id);
        }

        [Fact]
        public void RefillingAVillagersStaminaCostsHoney()
        {
            OpenWarriors();
            Tap(Warriors + Ayla + "AddStaminaBtn");
            // A full refill costs 10 of the tribe's 40 honey; leaving unchanged saves no villagers.
            Assert.Equal("PeopleAction/peopleFullStamina {\"peopleIds\":[2]}", LastCall("PeopleAction/peopleFullStamina"));
            DatabaseManager db = DatabaseManager.getRuntime();
            Assert.Equal(100, db.tribeInfo.people.Find(p => p.id == 2).stamina);
            // 40 - 10 = 30 honey left.
            Assert.Equal(30, db.tribeInfo.honey);
            Tap(Warriors + "ButtonBack");
            // Leaving with no change in slots sends no equipment request, so the lookup finds
            // none.
            Assert.Null(LastCall("DinoAction/changeEquipPeopleIds"));
        }

        [Fact]
        public void AVillagerOnAnotherDinoIsRecalledFromTheCompleteList()
        {
            // Ayla fights with Tri (in the backpack) already; Rex's list shows her with the recall button.
            OpenWarriors(t => t.Replace("\"nickname\": \"Tri\",", "\"nickname\": \"Tri\", \"equipPeopleIds\": [2, -1],"));
            Tap(Warriors + "WarriorListDownButton");
            // The wait lets the list finish growing to its complete layout before a row's button
            // is tapped.
            Host.Wait(1);
            Tap(Warriors + "WarriorList/Content/WarriorSelectionDisplay(Clone)/PeopleInfoDisplay(Clone)/Complete/FunctionBtn");
            Tap("YesNoDialog(Clone)/YesButton");
            // The recall clears Tri's slots, dino 2, and not Rex's.
            Assert.Equal("DinoAction/changeEquipPeopleIds {\"dinoId\":2,\"equipPeopleIds\":[-1,-1]}", LastCall("DinoAction/changeEquipPeopleIds"));
            Assert.False(DatabaseManager.getRuntime().tribeInfo.people.Find(p => p.id == 2).isEquippedByDino);
        }

        [Fact]
        public void AVillagersDetailOpensHerStatusAndLeadsBack()
        {
            OpenWarriors();
            Tap(Warriors + "WarriorListDownButton");
            Host.Wait(1);
            // The list grows to the complete layout's height, its touch area with it.
            Assert.Equal(3f, Find(Warriors + "WarriorList").GetComponent<BoxCollider2D>().size.y, 3);
            Tap(Warriors + Ayla.Replace("Simple", "Complete") + "EquipBtn");
            // The detail button opens the shared villager status dialog under MenuDialogs, filled
            // with Ayla's data.
            Assert.Equal("Ayla", Text("WindowManager/MenuDialogs/VillagerStatusDialog/Name"));
            Tap("WindowManager/MenuDialogs/VillagerStatusDialog/ButtonCancel");
            Assert.True(WindowManager.getRuntime().menuDialogs.villagerStatusDialog.isHiding());
            // Closing the status dialog leads back to the warrior dialog, which never closed.
            Assert.False(Find(Warriors.TrimEnd('/')).GetComponent<WarriorSelectionDialog>().isHiding());
        }

        [Fact]
        public void TheAvatarBenchBuildsItsVillagerAndWorkerFromItsControlsOnOk()
        {
            // Only the avatar bench scene is loaded, without the village.
            server = Play.StartScene("AvatarTest");
            PlayerHost.Player.Type("AvatarTest/Gender", "female");
            PlayerHost.Player.Type("AvatarTest/Profession", "miner");
            PlayerHost.Player.Type("AvatarTest/Normal/Color/Text", "11");
            // Beyond a woman's hairs (21..40) it is held to the last one.
            PlayerHost.Player.Type("AvatarTest/Normal/Hair/Text", "45");
            PlayerHost.Player.Tap("AvatarTest/OK");
            People people = Find("AvatarTest/VillagerAnchor").GetComponentInChildren<Villager>().data;
            Assert.Equal(People.Gender.female, people.gender);
            Assert.Equal(People.Profession.miner, people.profession);
            // The colour is the hundreds of the hair.
            Assert.Equal(1140, people.avatar.hair);
            // Assert.Same checks identity: the worker and the villager share one People object and
            // not copies.
            Assert.Same(people, Find("AvatarTest/WorkerAnchor").GetComponentInChildren<UIWorker>().villager.data);
            // The special look switches the panels.
            PlayerHost.Player.Tap("AvatarTest/Special");
            // GameObject.Find returns only active objects, so null here means that the normal
            // panel was switched off.
            Assert.Null(Find("AvatarTest/Normal"));
            Assert.NotNull(Find("AvatarTest/SpecialLook/Theme"));
        }
    }
}
