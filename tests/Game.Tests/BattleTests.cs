/*
 * Tests the game's combat flows end to end with xUnit: raids, rank and friend PvP, the arena, the
 * battle log, the cave's stages and the test benches. Each test starts a GameServer through
 * Play.StartGame or Play.StartScene, often with replies changed through Play.Replies. It then
 * moves time on with Host, taps objects by path or by reference, and checks both what the scene
 * shows and which requests the server recorded. Recorded requests are strings of the form
 * "Action/api {json}", read through Calls() and mostly matched by prefix. Coroutines of
 * DatabaseManager are driven to their end by Run, and the server is released by Dispose after each
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>PvP and arena from the start: the battle calls against the server stand-in, the PvP scene to its result.</summary>
    public class BattleTests : IDisposable
    {
        /// <summary>
        /// Set by each test that talks to the game. The star-scoring test at the end never sets it,
        /// so it can still be null when Dispose runs. xUnit builds a new instance for each test, so
        /// a value never carries over from one test to the next.
        /// </summary>
        GameServer server;

        /// <summary>
        /// xUnit calls this after each test on that test's own instance. The ?. skips the test that
        /// never starts a server.
        /// </summary>
        public void Dispose() => server?.Dispose();

        /// <summary>
        /// Copies the recorded requests into an array while holding a lock on the list itself, so
        /// the LINQ checks that follow work on a fixed snapshot. Requests sent after this returns
        /// are not in the copy, so callers read it again after each step that may send.
        /// </summary>
        string[] Calls() { lock (server.Calls) return server.Calls.ToArray(); }

        /// <summary>Runs a coroutine of the game to its end.</summary>
        static void Run(System.Collections.IEnumerator routine, int maxFrames = 300)
        {
            // Play.Start wraps the routine in a Flow whose done flag the loop below checks after
            // every frame.
            Play.Flow flow = Play.Start(routine);
            // Advances one frame at a time and stops as soon as the flow is done. maxFrames caps
            // the loop, so a coroutine that never finishes fails the assertion below instead of
            // hanging the test run.
            for (int i = 0; i < maxFrames && !flow.done; i++) Host.Frame();
            Assert.True(flow.done);
        }

        /// <summary>
        /// The default small world where our first dino is a level 5 one of the given element, our arena
        /// fighter, of the default kind (level 1..30: attack atk..10 × atk, a hit a second).
        /// </summary>
        static string TribeWithDino(int element = 0, int atk = 10) => Play.Replies(("StaticAction/readStaticData",
            DefaultReply("StaticAction", "readStaticData").Replace("\"baseATK\": 10, \"maxATK\": 100", "\"baseATK\": " + atk + ", \"maxATK\": " + 10 * atk)),
            ("TribalAction/readTribalInfo", DefaultReply("TribalAction", "readTribalInfo")
                .Replace("\"tribe\": {", "\"tribe\": {\"arenaAttackerDinoId\": 41, ")
                .Replace("\"dinos\": [", "\"dinos\": [{\"id\": 41, \"staticDataID\": 1, \"level\": 5, \"curSkin\": 1, \"element\": " + element + "}, ")));

        /// <summary>Taps the village's combat bar button, which opens the combat menu.</summary>
        static void OpenTheCombatMenu()
        {
            // Play.Tap takes the button object itself rather than a path, so it works wherever the
            // CombatNaviBar sits. Callers tap paths inside the menu right after this, so the three
            // frames come before those taps.
            Play.Tap(UnityEngine.Object.FindObjectOfType<CombatNaviBar>().combatBtn.gameObject);
            Host.Frames(3);
        }

        /// <summary>From the village (or the guild), the combat menu's raid button, which finds an opponent and shows it.</summary>
        internal static PvPOpponentSelectDialog OpenTheRaidOpponent()
        {
            // Two seconds pass before the first tap, as in OpenBattleLog. The guild and village
            // tests that call this rely on the same short wait.
            Host.Wait(2);
            OpenTheCombatMenu();
            PlayerHost.Player.Tap("WindowManager/PvPDialogs/CombatModeSelectDialog/RaidBtn");
            Host.Wait(1);
            // Returns whatever PvPOpponentSelectDialog is active one second after the raid button;
            // FindObjectOfType gives null if there is none. Callers read its attackBtn and labels
            // at once, so a missing dialog shows up there as an exception rather than as an
            // assertion.
            return UnityEngine.Object.FindObjectOfType<PvPOpponentSelectDialog>();
        }

        /// <summary>
        /// Reads replies/&lt;action&gt;/&lt;api&gt;.json under the folder of the test binaries; a
        /// missing file throws. The tests patch this text with String.Replace, which returns the
        /// text unchanged when the search string is absent. An edit to the spacing of a reply file
        /// can therefore quietly turn an override back into the default.
        /// </summary>
        static string DefaultReply(string action, string api) =>
            System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", action, api + ".json"));

        [Fact]
        public void TheCombatMenusPvEButtonLeadsToTheCaveWhoseStageOpensItsSummaryAndWhoseReturnButtonLeadsHome()
        {
            server = Play.StartGame();
            // Seventeen seconds pass before the combat menu opens, the same wait the other cave
            // tests and the no-arena-dino test use.
            Host.Wait(17);
            OpenTheCombatMenu();
            PlayerHost.Player.Tap("WindowManager/PvPDialogs/CombatModeSelectDialog/PvEBtn");
            Host.Wait(5);
            Assert.Equal("PVE", SceneManager.GetActiveScene().name);
            PlayerHost.Player.Tap("PvEcaveScene/Map1/1-1-1");
            Host.Frames(3);
            // isHiding() false after tapping stage 1-1-1 means the stage summary is showing. The
            // cancel below must then make it hide.
            Assert.False(GameObject.Find("WindowManager/PvEDialogs/PvEStageSummaryDialog").GetComponent<UIDialog>().isHiding());
            PlayerHost.Player.Tap("WindowManager/PvEDialogs/PvEStageSummaryDialog/ButtonCancel");
            Host.Frames(3);
            Assert.True(GameObject.Find("WindowManager/PvEDialogs/PvEStageSummaryDialog").GetComponent<UIDialog>().isHiding());
            // The closed dialog's buttons take no taps.
            Assert.False(GameObject.Find("WindowManager/PvEDialogs/PvEStageSummaryDialog/Attack").GetComponent<Collider2D>().enabled);
            // With the summary closed, the cave's navi bar return button leads back to SLG, the
            // scene the other tests treat as the village.
            PlayerHost.Player.Tap("PvEcaveScene/PvENaviBar/ReturnButton");
            Host.Wait(10);
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void RaidAndRankOpponentsAreReadAndARankOpponentIsChanged()
        {
            server = Play.StartGame();
            DatabaseManager dbm = DatabaseManager.getRuntime();

            // readRaidPvp(0) must send resourceType 0. The prefix match leaves any later fields of
            // the request free.
            Run(dbm.readRaidPvp(0));
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/readRaidPvp {\"resourceType\":0"));
            Assert.Equal("Ashfang", dbm.pvpSetInfoObject.memberName);
            Assert.Equal(PvpModeSet.raid, dbm.pvpSetInfoObject.pvpMode);
            // The enemy tribe comes from the same reply as the opponent: member 2002 with two
            // houses. The raid scene in the tests below builds two PVPHouse objects.
            Assert.Equal(2002, dbm.enemyTribeInfo.memberID);
            Assert.Equal(2, dbm.enemyTribeInfo.houses.Count);
            // A raid gives no rank points whatever the server sends.
            Assert.Equal(0, dbm.pvpSetInfoObject.winStandingsPoint);

            // readRankPvp(1) stores its opponent as the current pvpSetInfoObject and also at index
            // 1 of pvpSetInfoBackup. Assert.Same below checks these are one object, not copies.
            Run(dbm.readRankPvp(1));
            Assert.Equal("Boulderjaw", dbm.pvpSetInfoObject.memberName);
            Assert.Equal(PvpModeSet.rank, dbm.pvpSetInfoObject.pvpMode);
            Assert.Equal(20, dbm.pvpSetInfoObject.winStandingsPoint);
            // A rank match robs no totem or house coins.
            Assert.Equal(0, dbm.pvpSetInfoObject.totemCoin);
            Assert.Empty(dbm.pvpSetInfoObject.houseCoin);
            Assert.Same(dbm.pvpSetInfoObject, dbm.pvpSetInfoBackup[1]);

            // resetRankPvp(1) replaces only the opponent stored at index 1 of the backup, which
            // becomes Cragtooth.
            Run(dbm.resetRankPvp(1));
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/reSetRankPvp"));
            Assert.Equal("Cragtooth", dbm.pvpSetInfoBackup[1].memberName);
        }

        [Fact]
        public void ARaidIsFoughtInThePvPSceneToALossWhenTimeRunsOutAndOkGoesBackToTheVillage()
        {
            // A dino too weak to knock the houses down in time.
            server = Play.StartGame(TribeWithDino(atk: 1));
            DatabaseManager dbm = DatabaseManager.getRuntime();
            // The raid opponent is read first, because loading PVPTest directly skips the dialogs
            // that would otherwise read it.
            Run(dbm.readRaidPvp(0));

            LoadingScreen.loadNextScene("PVPTest");
            Host.Frames(10);
            Assert.Equal("PVPTest", SceneManager.GetActiveScene().name);
            // The scene tells the server the attack starts, with the attacking dino.
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/startPvp {\"dinoId\":41,\"peopleStaminaCost\":[]"));
            // After startPvp the set info carries id 501. The same 501 is the pvpId of the endPvE
            // requests in the cave tests, which also start through startPvp.
            Assert.Equal(501, dbm.pvpSetInfoObject.id);
            // Attacking ends the attacker's own raid protection.
            Assert.True(dbm.tribeInfo.lastRaidDefTime + dbm.pvpRaidProtectionDuration <= DatabaseManager.now);
            PVPGameManager manager = PVPGameManager.getRuntime();
            Assert.Equal(PVPGameManager.PVPGameStep.GamePlay, manager.gameStep);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<PVPHouse>().Length);
            Assert.NotNull(manager.dino);

            // One second past maxPlayGameTime lets the timer run out. With atk 1 (attack 1..10)
            // the dino cannot bring both houses down, so the result is a loss worth 5 experience.
            Host.Wait(manager.maxPlayGameTime + 1);
            Assert.False(manager.gameResultInfo.gameResult);
            Assert.Equal(5, manager.gameResultInfo.exp);
            // The result dialog needs a few more seconds after the game ends before its Lose title
            // is active.
            Host.Wait(3);
            Assert.True(GameObject.Find("BattleResultDialog/TitlePanel/Lose").activeInHierarchy);

            PlayerHost.Player.Tap("BattleResultDialog/OkButton");
            Host.Wait(3);
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
            // The village has taken the result.
            Assert.Null(dbm.combatResult);
        }

        /// <summary>The rows of the result dialogs' gifts that show, by their amounts.</summary>
        static string[] GiftAmounts() => UnityEngine.Object.FindObjectsOfType<PVPGiftDisplay>().Where(g => g.gameObject.activeInHierarchy)
            .Select(g => g.amountLabel.GetComponent<TextMeshEx>().text).ToArray();

        /// <summary>
        /// The result dialog shows its title and its one gift's amount; its OK leads to the village, where our dino 41
        /// rests since the battle's end and the backpack holds rune 101 as many times.
        /// </summary>
        static void TakeTheResultHome(string title, string amount, int runes)
        {
            // The title is a child of TitlePanel by name, such as Win or Lose.
            Assert.True(GameObject.Find("BattleResultDialog/TitlePanel/" + title).activeInHierarchy);
            // Exactly one gift row may be visible, and its text must equal amount, such as x2. A
            // second visible row fails the check as well.
            Assert.Equal(new[] { amount }, GiftAmounts());
            PlayerHost.Player.Tap("BattleResultDialog/OkButton");
            Host.Wait(3);
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
            DatabaseManager dbm = DatabaseManager.getRuntime();
            Assert.Null(dbm.combatResult);
            // The dino's healing must have started within 10000 of now, in the unit of
            // DatabaseManager.now. That is how the test tells it began resting when the battle
            // ended rather than earlier.
            Assert.InRange(DatabaseManager.now - dbm.tribeInfo.dinos.Find(d => d.id == 41).startHealingTime, 0, 10000);
            // The backpack's entry for rune type 101 must hold the given total: the tribe's own
            // rune plus what the battle gave.
            Assert.Equal(runes, dbm.tribeInfo.backpack.Find(i => i.type == 101).amount);
        }

        [Fact]
        public void TheCloseButtonLosesTheRaidUnlessTurnedOffAndTheVillageTakesTheLoss()
        {
            server = Play.StartGame(TribeWithDino());
            // The attack button of the opponent dialog goes straight into the raid scene. Three
            // seconds later the PVPGameManager found below is the one running the fight.
            PlayerHost.Player.Tap(OpenTheRaidOpponent().attackBtn.gameObject);
            Host.Wait(3);
            PVPGameManager manager = PVPGameManager.getRuntime();
            // The tutorial turns the close button off.
            manager.closeButtonUse = false;
            // No frames pass between the tap and the check, so the state is read at once. With
            // closeButtonUse off the tap changes nothing and the game stays in GamePlay.
            PlayerHost.Player.Tap("PVPManager/CloseButton");
            Assert.Equal(PVPGameManager.PVPGameStep.GamePlay, manager.gameStep);
            manager.closeButtonUse = true;
            // With the flag back on, the same tap ends the raid as a loss. The result dialog then
            // shows the loss's single rune.
            PlayerHost.Player.Tap("PVPManager/CloseButton");
            Host.Wait(3);
            // The tribe had one rune, the loss gives another.
            TakeTheResultHome("Lose", "x1", 2);
        }

        [Fact]
        public void TheRaidButtonFindsAnOpponentToInspectAndItsAttackStartsTheRaid()
        {
            server = Play.StartGame(TribeWithDino());
            PvPOpponentSelectDialog dialog = OpenTheRaidOpponent();
            // Opening the dialog is what sends readRaidPvp. Its labels then show that reply's
            // name, level, loot and guild.
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/readRaidPvp"));
            Assert.False(dialog.isHiding());
            Assert.Equal("Ashfang", dialog.enemyInfo.transform.Find("PlayerName").GetComponent<TextMeshEx>().text);
            Assert.Equal("LV3", dialog.enemyInfo.transform.Find("Level").GetComponent<TextMeshEx>().text);
            // The loot: the most coins a raid may rob and the experience of a win.
            Assert.Equal("800", dialog.infoCoin.transform.Find("Coin").GetComponent<TextMesh>().text);
            Assert.Equal("30", dialog.infoExp.transform.Find("Exp").GetComponent<TextMesh>().text);
            Assert.Equal("Red Ridge", dialog.transform.Find("Right/GuildInfo/Name").GetComponent<TextMeshEx>().text);

            // A tribe below the newbie level refreshes its opponent cheaply; the refresh finds another.
            Assert.Equal("50", dialog.refreshBtn.transform.Find("Coin").GetComponent<TextMesh>().text);
            // Refreshing must send a second readRaidPvp. Counting the requests checks this without
            // depending on who the new opponent is.
            PlayerHost.Player.Tap(dialog.refreshBtn.gameObject);
            Host.Frames(10);
            Assert.Equal(2, Calls().Count(c => c.StartsWith("PvpAction/readRaidPvp")));

            PlayerHost.Player.Tap(dialog.attackBtn.gameObject);
            Host.Wait(3);
            Assert.Equal("PVPTest", SceneManager.GetActiveScene().name);
            // The raid started from the dialog names our dino 41, the arena attacker that
            // TribeWithDino puts first in the tribe.
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/startPvp {\"dinoId\":41"));

            // Won: the win's two runes show and reach the backpack.
            Host.Wait(48);
            TakeTheResultHome("Win", "x2", 3);
        }

        [Fact]
        public void ARaidOpponentNotAttackedWithinTwoMinutesIsGivenUp()
        {
            server = Play.StartGame(TribeWithDino());
            Host.Wait(2);
            // Opens the opponent dialog through the WindowManager, skipping the combat menu. In
            // raid mode its give-up label starts at 2:00.
            WindowManager.getRuntime().open("pvpDialogs", PvPDialogs.PvPDialogEntry.opponentSelect, PvpModeSet.raid);
            Host.Wait(1);
            PvPOpponentSelectDialog dialog = UnityEngine.Object.FindObjectOfType<PvPOpponentSelectDialog>();
            Assert.StartsWith("2:00", dialog.timeoutLabel.text);
            // The server's clock moves on two minutes.
            DatabaseManager.timeDiff += 121000;
            // A few frames after the clock moves, the dialog has closed,
            // lastOpponentCandidatesTime is back to 0 and the game is still in the village.
            Host.Frames(3);
            Assert.False(dialog.gameObject.activeInHierarchy);
            Assert.Equal(0, UnityEngine.Object.FindObjectOfType<PvPDialogs>().lastOpponentCandidatesTime);
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ARaidOpponentsTowersShowTheStoneAndWoodTheirDestructionGives()
        {
            // A voodoo tower (20 stone in the default world) and an egg tower (30 wood).
            server = Play.StartGame(Play.Replies(("PvpAction/readRaidPvp", DefaultReply("PvpAction", "readRaidPvp")
                .Replace("\"type\": 6, \"level\": 1", "\"type\": 1, \"level\": 1").Replace("\"type\": 11, \"level\": 1", "\"type\": 3, \"level\": 1"))));
            // Types 6 and 11 of the default reply become types 1 and 3. Both replacements match on
            // the exact text including ", \"level\": 1", so they depend on the spacing of the
            // reply file.
            Host.Wait(2);
            WindowManager.getRuntime().open("pvpDialogs", PvPDialogs.PvPDialogEntry.opponentSelect, PvpModeSet.raid);
            Host.Wait(1);
            PvPOpponentSelectDialog dialog = UnityEngine.Object.FindObjectOfType<PvPOpponentSelectDialog>();
            // The dialog shows the stone and wood that destroying each patched tower gives, 20 and
            // 30, the figures the comment above gives for the default world.
            Assert.Equal("20", dialog.infoStone.transform.Find("Stone").GetComponent<TextMesh>().text);
            Assert.Equal("30", dialog.infoWood.transform.Find("Wood").GetComponent<TextMesh>().text);
        }

        [Fact]
        public void TheDinoKnocksDownEveryHouseWithItsAttackAndWinsTheRaid()
        {
            // Level 5 of 30 with attack 10..100: 22 a hit every second against two houses of 300.
            server = Play.StartGame(TribeWithDino());
            Run(DatabaseManager.getRuntime().readRaidPvp(0));
            LoadingScreen.loadNextScene("PVPTest");
            Host.Frames(10);
            PVPGameManager manager = PVPGameManager.getRuntime();
            PVPHouse[] houses = UnityEngine.Object.FindObjectsOfType<PVPHouse>();
            // After nine seconds the dino has reached a house and landed some hits. Only one house
            // has been hit, so the other still shows its full 300.
            Host.Wait(9);
            // 22 a hit: the first house has taken whole hits, the second none yet.
            float lost = 300 - houses.Min(h => h.getHP());
            // Whole hits of 22 leave the lost HP a multiple of 22. A house of 300 takes 14 hits,
            // because 13 × 22 = 286 leaves it standing. lost > 0 keeps the test from passing on no
            // hits at all, since 0 % 22 is 0.
            Assert.True(lost > 0 && Math.Round(lost) % 22 == 0);
            Assert.Equal(300, houses.Max(h => h.getHP()));
            // Each hit floats its number over the house.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<PVPFloatTextController>(), t => t.GetComponent<TextMesh>().text == "22");
            // Thirty-five more seconds, 44 in all, cover the 28 hits two houses need at one a
            // second. The win's 30 experience matches what the opponent dialog shows for a win.
            Host.Wait(35);
            Assert.All(houses, h => Assert.Equal(PVPHouse.DefenserState.dead, h.state));
            Assert.True(manager.gameResultInfo.gameResult);
            Assert.Equal(30, manager.gameResultInfo.exp);
            Assert.True(manager.playGameTime > 100);
            Host.Wait(3);
            Assert.True(GameObject.Find("BattleResultDialog/TitlePanel/Win").activeInHierarchy);
        }

        [Fact]
        public void ADinoWithAnElementHitsHousesWithoutOneAQuarterHarder()
        {
            // A water dino: 22 a hit, and a quarter more against houses of no element.
            server = Play.StartGame(TribeWithDino(element: 2));
            Run(DatabaseManager.getRuntime().readRaidPvp(0));
            LoadingScreen.loadNextScene("PVPTest");
            Host.Frames(10);
            PVPHouse[] houses = UnityEngine.Object.FindObjectsOfType<PVPHouse>();
            Host.Wait(9);
            float lost = 300 - houses.Min(h => h.getHP());
            // Zero lost HP would pass the modulo check below trivially, so at least one hit must
            // have landed.
            Assert.True(lost > 0);
            // With the element bonus each hit is 22 × 1.25 = 27.5, so the lost HP must be a whole
            // number of 27.5 hits to three decimals. One or two plain hits of 22 (22 or 44 lost)
            // would fail here.
            Assert.Equal(0, lost % 27.5f, 3);
        }

        [Fact]
        public void TheBattleLogSortsOurAttacksFromRaidsOnUsAndItsEntriesLeadToRevengeAndTryAgain()
        {
            server = Play.StartGame();
            DatabaseManager dbm = DatabaseManager.getRuntime();
            // readPvpLogList sorts one reply into four lists: raids on us, our raids, and arena
            // logs for each side. The reply here holds one raid each way and one arena log against
            // us.
            Run(dbm.readPvpLogList());
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/readPvpLog"));
            PvPlogSummaryInfoObject raidOnUs = Assert.Single(dbm.pvpDefenderRaidLogs);
            PvPlogSummaryInfoObject ourRaid = Assert.Single(dbm.pvpAttackerRaidLogs);
            Assert.Equal(701, raidOnUs.pvpID);
            Assert.Equal(702, ourRaid.pvpID);
            Assert.Single(dbm.dvdDefenderRankLogs);
            Assert.Empty(dbm.dvdAttackerRankLogs);

            bool? ok = null;
            // revenge reports its outcome through the callback. ok starts as null, and xUnit's
            // Assert.True fails on null, so the check also fails if the callback never ran.
            Run(dbm.revenge(raidOnUs, r => ok = r));
            Assert.True(ok);
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/revenge {\"pvpSet\":{\"id\":701}"));
            // Revenge sets the mode to raidRevenge and takes the id of the log it came from, 701.
            // The enemy guild comes from the revenge reply.
            Assert.Equal(PvpModeSet.raidRevenge, dbm.pvpSetInfoObject.pvpMode);
            Assert.Equal(701, dbm.pvpSetInfoObject.id);
            Assert.Equal("Red Ridge", dbm.enemyGuildSummary.name);

            // ok is not reset before tryAgain, so only the request and the mode of tryAgain are
            // checked, not its outcome.
            Run(dbm.tryAgain(ourRaid, r => ok = r));
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/tryAgain {\"pvpSet\":{\"id\":702}"));
            Assert.Equal(PvpModeSet.raidTryAgain, dbm.pvpSetInfoObject.pvpMode);

            // showPvpInfo sends the member and dino ids it is given, here member 2002 and dino 31.
            Run(dbm.showPvpInfo(2002, 31));
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/showPvpInfo {\"memberId\":2002,\"dinoId\":31"));
        }

        [Fact]
        public void ArenaOpponentsAreFoundAndRevengeAndTryAgainSetTheirMode()
        {
            server = Play.StartGame();
            DatabaseManager dbm = DatabaseManager.getRuntime();
            // readArenaMatch sets a rank-mode arena match, worth 12 rank on an attacker's win,
            // against an enemy whose arena defender is dino 31.
            Run(dbm.readArenaMatch());
            Assert.Equal(ArenaModeSet.Rank, dbm.arenaSetInfoObject.arenaMode);
            Assert.Equal(12, dbm.arenaSetInfoObject.atkWinRank);
            Assert.Equal(31, dbm.enemyTribeInfo.arenaDefenderDinoId);

            Run(dbm.readPvpLogList());
            // This is the single arena log against us from the battle log. revengeArena sends its
            // arena log id, 801.
            DvDlogSummaryInfoObject arenaOnUs = dbm.dvdDefenderRankLogs[0];
            bool? ok = null;
            Run(dbm.revengeArena(arenaOnUs, r => ok = r));
            Assert.True(ok);
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/revengeArena {\"arenaLogId\":801"));
            Assert.Equal(ArenaModeSet.Revenge, dbm.arenaSetInfoObject.arenaMode);
            // tryAgainArena switches the mode to TryAgain and loads the enemy tribe as member
            // 2002.
            Run(dbm.tryAgainArena(arenaOnUs, r => ok = r));
            Assert.Equal(ArenaModeSet.TryAgain, dbm.arenaSetInfoObject.arenaMode);
            Assert.Equal(2002, dbm.enemyTribeInfo.memberID);
        }

        [Fact]
        public void TheCombatMenuOpensFromTheVillagesCombatBarAndItsCancelClosesIt()
        {
            server = Play.StartGame();
            Host.Wait(2);
            // The combat bar sits at the screen's right side, above the menu bar.
            GameObject combat = UnityEngine.Object.FindObjectOfType<CombatNaviBar>().combatBtn.gameObject;
            Vector3 at = Camera.main.WorldToScreenPoint(combat.transform.position);
            Vector3 menu = Camera.main.WorldToScreenPoint(UnityEngine.Object.FindObjectOfType<MenuNaviBar>().menuBtn.transform.position);
            // Screen y grows upward in Unity's WorldToScreenPoint, so at.y > menu.y places the
            // combat button above the menu button. The x check places it in the right half of the
            // screen.
            Assert.True(at.x > Screen.width / 2 && at.y > menu.y);
            PlayerHost.Player.Tap(combat);
            Host.Frames(3);
            GameObject dialog = GameObject.Find("WindowManager/PvPDialogs/CombatModeSelectDialog");
            Assert.True(dialog.activeInHierarchy);
            // The open menu must contain its raid button; the tests above tap that path.
            Assert.NotNull(GameObject.Find("WindowManager/PvPDialogs/CombatModeSelectDialog/RaidBtn"));

            PlayerHost.Player.Tap("WindowManager/PvPDialogs/CombatModeSelectDialog/ButtonCancel");
            Host.Frames(3);
            Assert.False(dialog.activeInHierarchy);
        }

        [Fact]
        public void AnArenaDinoFightRunsToItsResultIsSentAndOkLeavesForTheVillage()
        {
            server = Play.StartGame(TribeWithDino());
            DatabaseManager dbm = DatabaseManager.getRuntime();
            // From the combat navi bar: the combat menu's rank button finds an arena opponent and goes to the arena.
            PlayerHost.Player.Tap(UnityEngine.Object.FindObjectOfType<GuildSign>().gameObject);
            Host.Wait(3);
            PlayerHost.Player.Tap("WindowManager/NaviBars/CombatNaviBar/CombatButton");
            Host.Frames(3);
            PlayerHost.Player.Tap("WindowManager/PvPDialogs/CombatModeSelectDialog/RankBtn");
            Host.Wait(8);
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/readArenaMatch"));
            Assert.Equal("DVD", SceneManager.GetActiveScene().name);
            // Eight seconds after the rank button, the arena match has been read, the DVD scene is
            // loaded and startArena has been sent.
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/startArena"));
            DVDGameManager manager = DVDGameManager.getRuntime();
            Assert.Equal(DVDGameManager.DVDGameStep.GamePlay, manager.gameStep);

            // Twenty seconds past the maximum play time give the fight room to end either way. The
            // result must be 1 or 2, and endArena must send that same value.
            Host.Wait(manager.maxPlayGameTime + 20);
            Assert.Equal(DVDGameManager.DVDGameStep.GameEnd, manager.gameStep);
            Assert.Contains(manager.gameResult, new[] { 1, 2 });
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/endArena {\"result\":" + manager.gameResult));
            // The rank points and experience of the result are among the rewards shown.
            int exp = manager.gameResult == 1 ? 25 : 4;
            Assert.Contains(manager.gameResultInfo.passGifts, g => g.type == 5 && g.amount == exp);
            Assert.Contains("x" + exp, GiftAmounts());
            // exp becomes the tribe's experience before OK plus the gift, which the village must
            // add once it takes the result.
            exp += dbm.tribeInfo.tribalExp;

            PlayerHost.Player.Tap("DVDUI/BattleResult/OkButton");
            Host.Wait(3);
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
            // Leaving the arena clears arenaSetInfoObject.
            Assert.Null(dbm.arenaSetInfoObject);
            // The village has given the tribe the experience among the gifts.
            Assert.Equal(exp, dbm.tribeInfo.tribalExp);
            // No filter of the arena's end is left over the village, which takes taps and pans again.
            Play.Tap(UnityEngine.Object.FindObjectOfType<MenuNaviBar>().menuBtn.gameObject);
            Assert.False(GameObject.Find("WindowManager/MenuDialogs/MainMenuDialog").GetComponent<UIDialog>().isHiding());
            PlayerHost.Player.Tap("WindowManager/MenuDialogs/MainMenuDialog/ButtonCancel");
            Play.Drag(GameObject.Find("CameraPivot/UIAnchors/Center"), -5, 0);
            Assert.InRange(GameObject.Find("CameraPivot").transform.position.x, 4f, 5f);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<CameraFilter>());
        }

        [Fact]
        public void WithoutAnArenaDinoTheRankButtonLeadsBackToTheCombatMenu()
        {
            // The default world's tribe has no arena dino.
            server = Play.StartGame();
            Host.Wait(17);
            OpenTheCombatMenu();
            PlayerHost.Player.Tap("WindowManager/PvPDialogs/CombatModeSelectDialog/RankBtn");
            Host.Wait(3);
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain(Calls(), c => c.StartsWith("PvpAction/readArenaMatch"));
            // With no arena dino, no readArenaMatch is sent, the scene stays SLG and the combat
            // menu is still open.
            Assert.False(GameObject.Find("WindowManager/PvPDialogs/CombatModeSelectDialog").GetComponent<UIDialog>().isHiding());
        }

        [Fact]
        public void ARankBattleResultShowsTheChestsBeforeGoingBackToTheVillage()
        {
            server = Play.StartGame(TribeWithDino());
            DatabaseManager dbm = DatabaseManager.getRuntime();
            // A rank match whose win is worth 20 rank points, as the rank test above reads it.
            // Four seconds past the maximum play time the result is in.
            Run(dbm.readRankPvp(0));
            LoadingScreen.loadNextScene("PVPTest");
            Host.Frames(10);
            PVPGameManager manager = PVPGameManager.getRuntime();
            Host.Wait(manager.maxPlayGameTime + 4);
            Assert.Equal(20, manager.gameResultInfo.rank);

            PlayerHost.Player.Tap("BattleResultDialog/OkButton");
            Host.Wait(1);
            // The first OK of a rank result does not leave the scene. It opens the chest panel
            // instead.
            Assert.Equal("PVPTest", SceneManager.GetActiveScene().name);
            Assert.True(GameObject.Find("BattleResultDialog/Chest").activeInHierarchy);
            // Once the chests have opened, their own OK ends the battle.
            Host.Wait(8);
            Assert.Equal("PVPTest", SceneManager.GetActiveScene().name);
            // Only OkButtonForChest, after the chests, takes the game back to the village.
            PlayerHost.Player.Tap("BattleResultDialog/OkButtonForChest");
            Host.Wait(3);
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AFriendsPracticeShowsHisVillageAsTheOpponentAndItsAttackFightsAFriendBattleBackToTheVillage()
        {
            // Fernhide's village has a voodoo tower (20 stone in the default world) and an egg tower (30 wood).
            server = Play.StartGame(TribeWithDino(atk: 100), Play.Replies(("PvpAction/readFriendPvp", DefaultReply("PvpAction", "readFriendPvp")
                .Replace("\"type\": 6,", "\"type\": 1,").Replace("\"type\": 11,", "\"type\": 3,"))));
            Host.Wait(2);
            // Friend practice goes from the main menu to the friend list, taps Fernhide's row,
            // then taps the list's Practice action.
            Play.Tap(UnityEngine.Object.FindObjectOfType<MenuNaviBar>().menuBtn.gameObject);
            PlayerHost.Player.Tap("WindowManager/MenuDialogs/MainMenuDialog/FriendButton");
            Host.Frames(10);
            Play.Tap(UnityEngine.Object.FindObjectsOfType<FriendDisplay>().First(r => r.friend.name == "Fernhide").gameObject);
            PlayerHost.Player.Tap("WindowManager/MenuDialogs/FriendDialog/FriendListPage/FriendListActions/Practice");
            Host.Wait(1);
            // Checked as a whole string rather than a prefix, so the request must be exactly this,
            // friendId 51003 and nothing more.
            Assert.Contains("PvpAction/readFriendPvp {\"friendId\":51003}", Calls());
            DatabaseManager dbm = DatabaseManager.getRuntime();
            Assert.Equal(PvpModeSet.vsfriend, dbm.pvpSetInfoObject.pvpMode);
            PvPOpponentSelectDialog dialog = UnityEngine.Object.FindObjectOfType<PvPOpponentSelectDialog>();
            Assert.False(dialog.isHiding());
            Assert.True(WindowManager.getRuntime().menuDialogs.friendDialog.isHiding());
            Assert.Equal("Fernhide", dialog.enemyInfo.transform.Find("PlayerName").GetComponent<TextMeshEx>().text);
            // The four loot labels are compared as one tuple, so a failure shows all four. The 20
            // stone and 30 wood come from the patched tower types.
            Assert.Equal(("300", "10", "20", "30"), (dialog.infoCoin.transform.Find("Coin").GetComponent<TextMesh>().text, dialog.infoExp.transform.Find("Exp").GetComponent<TextMesh>().text,
                dialog.infoStone.transform.Find("Stone").GetComponent<TextMesh>().text, dialog.infoWood.transform.Find("Wood").GetComponent<TextMesh>().text));
            // No give-up time runs against a friend, and there is no other opponent to refresh to.
            Host.Wait(3);
            Assert.False(dialog.isHiding());
            Assert.False(dialog.refreshBtn.enabled);

            PlayerHost.Player.Tap(dialog.attackBtn.gameObject);
            Host.Wait(3);
            Assert.Equal("PVPTest", SceneManager.GetActiveScene().name);
            // A friend battle sends startFriendPvp and never startPvp. Its match id is 502, not
            // the 501 of a raid.
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/startFriendPvp {\"dinoId\":41"));
            Assert.DoesNotContain(Calls(), c => c.StartsWith("PvpAction/startPvp"));
            Assert.Equal(502, dbm.pvpSetInfoObject.id);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<PVPHouse>().Length);
            PVPGameManager manager = PVPGameManager.getRuntime();
            // With atk 100 (attack 100..1000) forty seconds is enough to win. The 10 experience
            // matches what the friend's dialog showed.
            Host.Wait(40);
            Assert.Equal((true, 10), (manager.gameResultInfo.gameResult, manager.gameResultInfo.exp));
            Host.Wait(3);
            // A friend battle wins no gifts.
            Assert.True(GameObject.Find("BattleResultDialog/TitlePanel/Win").activeInHierarchy);
            Assert.Empty(GiftAmounts());
            PlayerHost.Player.Tap("BattleResultDialog/OkButton");
            Host.Wait(3);
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
            Assert.Null(dbm.combatResult);
        }

        [Fact]
        public void TheBattleLogShowsOurAttacksAndTheRaidsOnUsAndARaidOnUsIsWatchedAsAReplay()
        {
            server = Play.StartGame();
            PlayerHost.Player.Tap(UnityEngine.Object.FindObjectOfType<GuildSign>().gameObject);
            Host.Wait(3);
            PlayerHost.Player.Tap("WindowManager/NaviBars/CombatNaviBar/RecordButton");
            Host.Frames(10);
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/readPvpLog"));
            // Records are named Record_<pvpId>: our raid 702 lies on the attack page, the raid on
            // us 701 on the defense page.
            Assert.NotNull(GameObject.Find("WindowManager/PvPDialogs/CombatRecordDialog/AttackPage/ScrollField/Content/Record_702"));
            GameObject raidOnUs = GameObject.Find("WindowManager/PvPDialogs/CombatRecordDialog/DefensePage/ScrollField/Content/Record_701");
            Assert.NotNull(raidOnUs);

            // The raid on us cost us the coins the attacker robbed.
            Assert.Equal("Ashfang", raidOnUs.transform.Find("Opponent").GetComponent<TextMesh>().text);
            // The gain label shows the 250 coins robbed as -250.
            Assert.Equal("-250 / 0", raidOnUs.transform.Find("Gain").GetComponent<TextMesh>().text);
            // Tapping the row itself, not one of its buttons, reads the replay of raid 701 and
            // loads PVPTest.
            PlayerHost.Player.Tap(raidOnUs);
            Host.Wait(3);
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/readReplay {\"pvpId\":701"));
            Assert.Equal("PVPTest", SceneManager.GetActiveScene().name);
            // The replay shows the raid on our village with the seed it was fought with; it starts nothing on the server.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<PVPHouse>());
            Assert.Equal(PVPGameManager.PVPGameStep.GamePlay, PVPGameManager.getRuntime().gameStep);
            // The seed comes from the replay reply. The mode is replay, and no startPvp was sent.
            Assert.Equal(4242, DatabaseManager.getRuntime().replayInfo.randomSeed);
            Assert.Equal(PvpModeSet.replay, DatabaseManager.getRuntime().pvpSetInfoObject.pvpMode);
            Assert.DoesNotContain(Calls(), c => c.StartsWith("PvpAction/startPvp"));
        }

        /// <summary>Opens the battle log from the village's combat bar.</summary>
        static void OpenBattleLog()
        {
            Host.Wait(2);
            PlayerHost.Player.Tap(UnityEngine.Object.FindObjectOfType<CombatNaviBar>().recordBtn.gameObject);
            // Ten frames let the dialog open and read the battle log before callers look up its
            // records.
            Host.Frames(10);
        }

        /// <summary>
        /// Ends with '/', so page and record paths are appended to it directly.
        /// </summary>
        const string BattleLog = "WindowManager/PvPDialogs/CombatRecordDialog/";

        [Fact]
        public void ARaidOnUsInTheBattleLogIsRevengedAtItsCostThroughTheOpponentScreen()
        {
            server = Play.StartGame(TribeWithDino());
            OpenBattleLog();
            // The raid on us may be revenged at its cost, not tried again; our own raid not revenged.
            Transform raidOnUs = GameObject.Find(BattleLog + "DefensePage/ScrollField/Content/Record_701").transform;
            // The raid on us shows a revenge cost of 5 and hides TryAgain. Our own raid hides
            // Revenge.
            Assert.Equal("5", raidOnUs.Find("Revenge/Cost").GetComponent<TextMesh>().text);
            Assert.False(raidOnUs.Find("TryAgain").gameObject.activeSelf);
            Assert.False(GameObject.Find(BattleLog + "AttackPage/ScrollField/Content/Record_702").transform.Find("Revenge").gameObject.activeSelf);

            // The revenge tap must send revenge for 701 and must not read a replay, which a tap on
            // the row would do.
            PlayerHost.Player.Tap(raidOnUs.Find("Revenge").gameObject);
            Host.Wait(1);
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/revenge {\"pvpSet\":{\"id\":701}"));
            // The button takes the tap, not its row (which would start the raid's replay).
            Assert.DoesNotContain(Calls(), c => c.StartsWith("PvpAction/readReplay"));
            PvPOpponentSelectDialog dialog = UnityEngine.Object.FindObjectOfType<PvPOpponentSelectDialog>();
            Assert.False(dialog.isHiding());
            Assert.True(UnityEngine.Object.FindObjectOfType<CombatRecordDialog>().isHiding());
            Assert.Equal("Ashfang", dialog.enemyInfo.transform.Find("PlayerName").GetComponent<TextMeshEx>().text);
            Assert.Equal(PvpModeSet.raidRevenge, DatabaseManager.getRuntime().pvpSetInfoObject.pvpMode);

            PlayerHost.Player.Tap(dialog.attackBtn.gameObject);
            Host.Wait(3);
            Assert.Equal("PVPTest", SceneManager.GetActiveScene().name);
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/startPvp"));
        }

        [Fact]
        public void OurLostRaidInTheBattleLogIsTriedAgainThroughTheOpponentScreen()
        {
            server = Play.StartGame();
            OpenBattleLog();
            // Taps the TryAgain child of our raid 702 by path. The opponent shown is Mossback, not
            // the Ashfang of the raid on us.
            PlayerHost.Player.Tap(BattleLog + "AttackPage/ScrollField/Content/Record_702/TryAgain");
            Host.Wait(1);
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/tryAgain {\"pvpSet\":{\"id\":702}"));
            PvPOpponentSelectDialog dialog = UnityEngine.Object.FindObjectOfType<PvPOpponentSelectDialog>();
            Assert.False(dialog.isHiding());
            Assert.Equal("Mossback", dialog.enemyInfo.transform.Find("PlayerName").GetComponent<TextMeshEx>().text);
            Assert.Equal(PvpModeSet.raidTryAgain, DatabaseManager.getRuntime().pvpSetInfoObject.pvpMode);
        }

        [Fact]
        public void ArenaDiceRaiseTheDinosAttackAndDefenceByATenthAPoint()
        {
            server = Play.StartGame(TribeWithDino());
            // Reads the arena match before loading DVD directly, so the arena has an opponent
            // without going through the menus.
            Run(DatabaseManager.getRuntime().readArenaMatch());
            LoadingScreen.loadNextScene("DVD");
            Host.Wait(8);
            DVDGameManager manager = DVDGameManager.getRuntime();
            DVDDino dino = manager.dinoCreateManager.offensiveDino;
            var D = DVDGameManager.DVDDicePointType.AttackPoint;
            // Three attack dice, one defence and one energy. Attack gains 3 × 0.1 and defence 1 ×
            // 0.1, so ATK becomes dps × attackInterval × 1.3 and the defence rate 1.1.
            manager.offensiveDices = new[] { D, D, D, DVDGameManager.DVDDicePointType.DefencePoint, DVDGameManager.DVDDicePointType.EneragePoint };
            // Applies the dice set just above to the offensive dino. Its values are read back
            // below.
            manager.enforceDiceResult(DVDDinoCreateManager.DinoType.Offensive);
            Assert.Equal(dino.dps * dino.attackInterval * 1.3f, dino.getATK(), 3);
            Assert.Equal(1.1f, dino.getBuffKeeper().getChangeAbilityValue(DvdAbility.ChangeDefenseRate), 3);
        }

        [Fact]
        public void InTheArenaTheStrongerElementWinsBetweenOtherwiseEqualDinos()
        {
            // Our water dino against the opponent's fire dino of the same kind and level.
            server = Play.StartGame(TribeWithDino(element: 2));
            DatabaseManager dbm = DatabaseManager.getRuntime();
            Run(dbm.readArenaMatch());
            // The enemy's first dino is set to level 5 before the scene loads, so it matches ours
            // in level and only the element differs.
            dbm.enemyTribeInfo.dinos[0].level = 5;
            LoadingScreen.loadNextScene("DVD");
            Host.Wait(8);
            DVDGameManager manager = DVDGameManager.getRuntime();
            Host.Wait(manager.maxPlayGameTime + 20);
            // Result 1 is counted as our win, as in the arena fight test above.
            Assert.Equal(1, manager.gameResult);
            // Won by knocking the fire dino out, not on time.
            Assert.True(manager.playGameTime > 0);
        }

        [Fact]
        public void AVillagerEquippedOnTheAttackingDinoFightsAsASoldierAndHerHitsLand()
        {
            // Ayla, a soldier (profession 1, attack 7), in the first slot of our first dino.
            server = Play.StartGame(Play.Replies(("StaticAction/readStaticData", DefaultReply("StaticAction", "readStaticData").Replace("\"professions\": [",
                    "\"professions\": [{\"id\": 1, \"classId\": 0, \"houseType\": 11, \"weight\": 0, \"hpMin\": 100, \"hpMax\": 100, \"dpsMin\": 7, \"dpsMax\": 7, \"prodMin\": 0, \"prodMax\": 0, \"luckMin\": 0, \"luckMax\": 0}, ")),
                ("TribalAction/readTribalInfo", DefaultReply("TribalAction", "readTribalInfo").Replace("\"Ayla\", \"profession\": 104", "\"Ayla\", \"profession\": 1")
                    .Replace("\"nickname\": \"Rex\",", "\"nickname\": \"Rex\", \"equipPeopleIds\": [2, -1],"))));
            Run(DatabaseManager.getRuntime().readRaidPvp(0));
            LoadingScreen.loadNextScene("PVPTest");
            Host.Frames(10);
            PVPGameManager manager = PVPGameManager.getRuntime();
            // Only the first slot holds a villager (equipPeopleIds [2, -1]), so soldier_01 exists
            // with type 1 and soldier_02 stays null.
            Assert.Equal(1, manager.soldier_01.type);
            Assert.Null(manager.soldier_02);
            Host.Wait(12);
            // Her hits go through the buff system onto a house and float their number.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<PVPFloatTextController>(), t => t.GetComponent<TextMesh>().text == "7");
            Host.Wait(40);
            // Dino and soldier together win the raid within the fifty-two seconds waited.
            Assert.True(manager.gameResultInfo.gameResult);
            Host.Wait(3);
            Assert.True(GameObject.Find("BattleResultDialog/TitlePanel/Win").activeInHierarchy);
        }

        /// <summary>The PvP bench, started from the player, once it has signed in and read the static and tribe data.</summary>
        void StartTheBench(string scene = "DummyPVP")
        {
            // Starts at the given bench scene instead of the village, and assigns server like the
            // other tests.
            server = Play.StartScene(scene);
            Host.Wait(4);
            Assert.Contains(Calls(), c => c.StartsWith("TribalAction/readTribalInfo"));
            // Buttons of one character, such as the "-" fold buttons, are filtered out, so the
            // bench must show exactly these three named buttons in this order.
            Assert.Equal(new[] { "Quick Start", "DummyReplay", "Read Replay" }, Host.GuiButtons.Where(b => b.Length > 1));
        }

        [Fact]
        public void TheBenchsQuickStartFightsItsDummiesInPvEModeUnderTheBuffConsole()
        {
            StartTheBench();
            DatabaseManager dbm = DatabaseManager.getRuntime();
            // Quick Start fights the bench's dummies in PvE mode in PVPTest.
            PlayerHost.Player.Tap("Quick Start");
            Host.Wait(3);
            Assert.Equal("PVPTest", SceneManager.GetActiveScene().name);
            Assert.Equal(PvpModeSet.PvE, dbm.pvpSetInfoObject.pvpMode);
            // The defender joins the enemy tribe, the attacker ours.
            Assert.Contains(dbm.enemyTribeInfo.people, p => p.id == 9001);
            Assert.Contains(dbm.tribeInfo.people, p => p.id == 9002);
            PVPGameManager manager = PVPGameManager.getRuntime();
            Assert.Equal(PVPGameManager.PVPGameStep.GamePlay, manager.gameStep);
            // The buff console draws the columns of the dino, of its soldier and of the defender's tower, each with its fold button.
            Assert.Equal(3, Host.GuiButtons.Count(b => b == "-"));
            // The defender's arrow tower shoots the dino down before it falls.
            Host.Wait(60);
            // Sixty seconds in, the dino is dead and the result is a loss.
            Assert.Equal(PVPDino.AttackerState.dead, manager.pvpDinoCreateManager.pvpDino.state);
            Assert.False(manager.gameResultInfo.gameResult);
            // Retry fights the bench's battle again, which has no stage to set up.
            Host.Wait(5);
            // Retry must bring back a fresh fight in GamePlay, still in PvE mode.
            PlayerHost.Player.Tap("BattleResultDialog/RetryButton");
            Host.Wait(5);
            Assert.Equal(PVPGameManager.PVPGameStep.GamePlay, PVPGameManager.getRuntime().gameStep);
            Assert.Equal(PvpModeSet.PvE, dbm.pvpSetInfoObject.pvpMode);
        }

        [Fact]
        public void TheBenchsDummyReplayPlaysItsBundledReplayAndReadReplayThatOfItsSetting()
        {
            StartTheBench();
            DatabaseManager dbm = DatabaseManager.getRuntime();
            PlayerHost.Player.Tap("DummyReplay");
            Host.Wait(3);
            Assert.Equal("PVPTest", SceneManager.GetActiveScene().name);
            Assert.Equal(PvpModeSet.replay, dbm.pvpSetInfoObject.pvpMode);
            // The bundled replay has seed 777 and a House22 object. Only two fold buttons show
            // here, against three in Quick Start.
            Assert.Equal(777, dbm.replayInfo.randomSeed);
            Assert.NotNull(GameObject.Find("House22"));
            Assert.Equal(2, Host.GuiButtons.Count(b => b == "-"));
            // A replay must not start a battle on the server.
            Assert.DoesNotContain(Calls(), c => c.StartsWith("PvpAction/startPvp"));

            // Starts the bench a second time in the same test, assigning server again, to try Read
            // Replay.
            StartTheBench();
            PlayerHost.Player.Tap("Read Replay");
            Host.Wait(3);
            // Read Replay reads raid 701's replay, the same one the battle log plays with seed
            // 4242.
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/readReplay {\"pvpId\":701"));
            Assert.Equal("PVPTest", SceneManager.GetActiveScene().name);
            Assert.Equal(4242, DatabaseManager.getRuntime().replayInfo.randomSeed);
        }

        [Fact]
        public void TheArenasExitLeadsToItsBench()
        {
            server = Play.StartGame(TribeWithDino());
            Run(DatabaseManager.getRuntime().readArenaMatch());
            LoadingScreen.loadNextScene("DVD");
            Host.Wait(3);
            PlayerHost.Player.Tap("DVDUI/ExitButton");
            Host.Wait(4);
            // The arena's exit leads to the DummyDVD bench, which reads the tribe info a second
            // time.
            Assert.Equal("DummyDVD", SceneManager.GetActiveScene().name);
            Assert.Equal(2, Calls().Count(c => c.StartsWith("TribalAction/readTribalInfo")));
            PlayerHost.Player.Tap("Quick Start");
            Host.Wait(3);
            // The DVD bench's Quick Start runs the PVP game manager, not the DVD one.
            Assert.Equal(PVPGameManager.PVPGameStep.GamePlay, PVPGameManager.getRuntime().gameStep);
        }

        [Fact]
        public void TheFloatTextBenchShowsItsFloatText()
        {
            server = Play.StartScene("FloatTextTest");
            PlayerHost.Player.Tap("FloatTextTest/ShowButton");
            // No frames pass between the tap and the find, so the float text with 100 must exist
            // right after the tap.
            Assert.Equal("100", GameObject.Find("DinoHitAbility(Clone)").GetComponent<TextMesh>().text);
        }

        /// <summary>
        /// Ends with '/', so a dino name or OKButton is appended to it directly.
        /// </summary>
        const string Select = "WindowManager/PvEDialogs/DinoSelectDialog/";

        /// <summary>From the combat menu into the cave.</summary>
        static void EnterTheCave()
        {
            // No wait comes first. The cave tests wait seventeen seconds before calling this.
            OpenTheCombatMenu();
            PlayerHost.Player.Tap("WindowManager/PvPDialogs/CombatModeSelectDialog/PvEBtn");
            Host.Wait(5);
        }

        /// <summary>In the cave, a stage's summary, its Attack and the dino selection (the given dino chosen), whose OK fights the stage.</summary>
        static void AttackStage(string stage, string dino = null)
        {
            PlayerHost.Player.Tap("PvEcaveScene/Map1/" + stage);
            Host.Frames(3);
            PlayerHost.Player.Tap("WindowManager/PvEDialogs/PvEStageSummaryDialog/Attack");
            Host.Frames(3);
            // With no dino given the selection keeps its first dino. The three frames pass either
            // way, so the timing is the same.
            if (dino != null) PlayerHost.Player.Tap(Select + dino);
            Host.Frames(3);
            PlayerHost.Player.Tap(Select + "OKButton");
            Host.Frames(10);
        }

        [Fact]
        public void AStageIsFoughtWithTheChosenDinoToAWinWhoseStarsGiftsAndProgressTheCaveShows()
        {
            server = Play.StartGame(TribeWithDino());
            DatabaseManager dbm = DatabaseManager.getRuntime();
            // Coins and soul gems are read before anything happens, so the gains can be checked
            // against them after the battle.
            int coin = dbm.tribeInfo.coin, soulGem = dbm.tribeInfo.soulGem;
            Host.Wait(17);
            EnterTheCave();
            // The second stage waits for the first.
            Assert.False(GameObject.Find("PvEcaveScene/Map1/1-2-1").GetComponent<Collider2D>().enabled);
            // The selection lists the dinos that fight, the first chosen; Rex is chosen instead.
            AttackStage("1-1-1", "Dino1");
            Assert.Equal("PVPTest", SceneManager.GetActiveScene().name);
            // Choosing Dino1 makes startPvp send dinoId 1 instead of 41.
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/startPvp {\"dinoId\":1,"));
            Assert.Equal(PvpModeSet.PvE, dbm.pvpSetInfoObject.pvpMode);
            Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<PVPHouse>().Length);

            PVPGameManager manager = PVPGameManager.getRuntime();
            // The win must already be in sixty before the time limit.
            Host.Wait(manager.maxPlayGameTime - 60);
            Assert.True(manager.gameResultInfo.gameResult);
            // No soldier lost, within two minutes, the dino unhurt: three stars, sent with the result.
            Assert.Equal(3, manager.pveStarLevel);
            // Result 1 and starLevel 3 go to the server with the stage's name and the match id
            // 501.
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/endPvE {\"pvpId\":501,\"stage\":\"1-1-1\",\"result\":1,\"starLevel\":3"));
            Host.Wait(5);
            Assert.True(GameObject.Find("BattleResultDialog/TitlePanel/PvEWin").activeInHierarchy);
            Assert.Equal("StarOn", GameObject.Find("BattleResultDialog/InfoPanel/StarPanel/Star3").GetComponent<SpriteRenderer>().sprite.name);
            // Among the first-time gifts is type 2 with amount 20, the same 20 the soul gems gain
            // below.
            Assert.Contains(manager.gameResultInfo.firstTimeGifts, g => g.type == 2 && g.amount == 20);
            Assert.True(GameObject.Find("BattleResultDialog/RetryButton").GetComponent<Collider2D>().enabled);

            PlayerHost.Player.Tap("BattleResultDialog/OkButton");
            Host.Wait(5);
            Assert.Equal("PVE", SceneManager.GetActiveScene().name);
            // After one three-star win the cave progress becomes [4, 0, 0, 0, 0] and stage 1-2-1
            // can be tapped.
            Assert.Equal(new[] { 4, 0, 0, 0, 0 }, dbm.tribeInfo.pveProgress);
            Assert.Equal((coin + 100, soulGem + 20), (dbm.tribeInfo.coin, dbm.tribeInfo.soulGem));
            Assert.Equal("***", GameObject.Find("PvEcaveScene/Map1/1-1-1/Stars").GetComponent<TextMeshEx>().text);
            Assert.True(GameObject.Find("PvEcaveScene/Map1/1-2-1").GetComponent<Collider2D>().enabled);
        }

        [Fact]
        public void ALostStageGivesNoStarsNorProgressAndRetryFightsItAgain()
        {
            // A dino too weak to knock the houses down in time.
            server = Play.StartGame(TribeWithDino(atk: 1));
            DatabaseManager dbm = DatabaseManager.getRuntime();
            int coin = dbm.tribeInfo.coin;
            Host.Wait(17);
            EnterTheCave();
            AttackStage("1-1-1");
            PVPGameManager manager = PVPGameManager.getRuntime();
            Host.Wait(manager.maxPlayGameTime + 1);
            Assert.False(manager.gameResultInfo.gameResult);
            // A loss is sent as result 2 with starLevel -1.
            Assert.Contains(Calls(), c => c.StartsWith("PvpAction/endPvE {\"pvpId\":501,\"stage\":\"1-1-1\",\"result\":2,\"starLevel\":-1"));
            Host.Wait(5);
            Assert.True(GameObject.Find("BattleResultDialog/TitlePanel/PvELose").activeInHierarchy);
            Assert.Equal("StarOff", GameObject.Find("BattleResultDialog/InfoPanel/StarPanel/Star1").GetComponent<SpriteRenderer>().sprite.name);
            // pveProgress stays empty after a loss, where a win gave [4, 0, 0, 0, 0].
            Assert.Empty(dbm.tribeInfo.pveProgress);
            Assert.Equal(coin, dbm.tribeInfo.coin);

            // Retry: the same stage with the same dino, a new fight.
            PlayerHost.Player.Tap("BattleResultDialog/RetryButton");
            Host.Frames(10);
            Assert.Equal("PVPTest", SceneManager.GetActiveScene().name);
            // Retry builds a new PVPGameManager and sends a second startPvp with dino 41, the
            // default choice since AttackStage was given no dino.
            Assert.NotSame(manager, PVPGameManager.getRuntime());
            Assert.Equal(2, Calls().Count(c => c.StartsWith("PvpAction/startPvp {\"dinoId\":41,")));
            Assert.Equal(PVPGameManager.PVPGameStep.GamePlay, PVPGameManager.getRuntime().gameStep);
        }

        [Fact]
        public void AStagesStarsAreItsChallengesMetAtMostSoldiersLostAndSecondsAtLeastHousesDownAndHitPointsLeft()
        {
            var challenges = new List<PVEScorerController.Challenge>();
            // Four challenges of types 0 to 3 with values 0, 3, 120 and 50.
            foreach (LitJson.JsonData c in LitJson.JsonMapper.ToObject("[{\"type\":0,\"value\":0},{\"type\":1,\"value\":3},{\"type\":2,\"value\":120},{\"type\":3,\"value\":50}]"))
                challenges.Add(new PVEScorerController.Challenge(c));
            var scorer = new PVEScorerController();
            scorer.addScore(PVEScorerController.ChallengeType.HouseChallenge, 3);
            scorer.addScore(PVEScorerController.ChallengeType.TimeChallenge, 120);
            scorer.addScore(PVEScorerController.ChallengeType.DinoHPChallenge, 50);
            // Every score sits exactly on its limit: 0 soldiers lost (limit 0), 3 houses (at least
            // 3), 120 seconds (at most 120), 50 HP (at least 50). All four challenges are met,
            // giving 4 stars.
            Assert.Equal(4, scorer.starLevel(challenges));
            scorer.addScore(PVEScorerController.ChallengeType.SoldierChallenge, 1);
            scorer.addScore(PVEScorerController.ChallengeType.TimeChallenge, 1);
            scorer.addScore(PVEScorerController.ChallengeType.DinoHPChallenge, -1);
            // addScore adds to the earlier scores: 1 soldier lost is above 0, 121 seconds is above
            // 120 and 49 HP is below 50. Only the houses challenge is still met, so 1 star.
            Assert.Equal(1, scorer.starLevel(challenges));
        }
    }
}
