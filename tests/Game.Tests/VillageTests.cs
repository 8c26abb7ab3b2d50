/*
 * Drives the running village through scripted player input and checks what the game sends and
 * shows. Each test starts a game with `Play.StartGame` and holds the returned server in the
 * `server` field, optionally with replies replaced by `Play.Replies`. It then taps or drags scene
 * objects by hierarchy path and advances frames, seconds or the server clock. Finally it checks
 * three things: the requests the server recorded (`Calls`), the runtime tribe data from
 * `DatabaseManager.getRuntime()`, and the scene. The small helpers at class level share no state
 * beyond `server`; they hide the waiting needed before a touch reaches the intended object.
 */
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test and calls `Dispose` after it, so each test gets
    /// its own `server` and leaves no game running behind it.
    /// </summary>
    public class VillageTests : IDisposable
    {
        /// <summary>
        /// Set by each test as its first step; it stays null if `StartGame` throws, which is why
        /// `Dispose` uses `?.`.
        /// </summary>
        GameServer server;

        public void Dispose() => server?.Dispose();

        /// <summary>
        /// Resolves a hierarchy path such as "arrowTower_001(Clone)/SLGTower(Clone)" and returns
        /// null when nothing matches, so a later `.transform` on a wrong path fails with a null
        /// reference rather than an assertion message.
        /// </summary>
        static GameObject Find(string path) => GameObject.Find(path);

        [Fact]
        public void TheVillageShows()
        {
            server = Play.StartGame();
            // Seventeen seconds of play let the village spawn and its villagers leave their houses
            // before positions and walkers are read.
            Host.Wait(17);
            // The tower on slot 1 and the free plot on slot 2 stand left of the totem, a land width apart.
            Assert.Equal(-5f, Find("arrowTower_001(Clone)").transform.position.x, 2);
            // With the tower at -5, the plot at -8.4 puts the land width at 3.4; the trailing 2
            // compares the values rounded to two decimals.
            Assert.Equal(-8.4f, Find("space_001(Clone)").transform.position.x, 2);
            // The label may carry markup, so it is read through `Text`, which strips tags before
            // comparing "2/2".
            Assert.Equal("2/2", Text("arrowTower_001(Clone)/SLGTower(Clone)/PeopleNumberBar/Label"));
            Assert.NotNull(Find("Totem(Clone)"));
            Assert.NotNull(Find("Farmhouse(Clone)"));
            // The zoo holds the tribe's dino; the arena follows the zoos.
            Assert.NotNull(Find("DinoZoo(Clone)/DinoSkin_00001(Clone)"));
            // Compares only the x order, so the check holds whatever the exact spacing between the
            // zoos and the arena.
            Assert.True(Find("Arena").transform.position.x > Find("DinoZoo(Clone)").transform.position.x);
            // Every villager of the tribe walks out of their house.
            var walking = UnityEngine.Object.FindObjectsOfType<Villager>().Where(v => v.data != null).Select(v => v.data.nickname).OrderBy(n => n);
            // Villagers without `data` are skipped and the nicknames are sorted, so the check does
            // not depend on spawn order or on figures that have no tribe record.
            Assert.Equal(new[] { "Ayla", "Brok", "Ugg", "Zog" }, walking);
        }

        /// <summary>
        /// Each recorded call is the API path, a space and the JSON body, as the exact string at
        /// 543 shows. Matching `api + " "` keeps "TribalAction/upHouse" from also catching a longer
        /// path that starts the same way. The filter runs under the list's lock and copies the
        /// matches into an array, so assertions read a fixed snapshot.
        /// </summary>
        static string[] Calls(GameServer s, string api) { lock (s.Calls) return s.Calls.Where(c => c.StartsWith(api + " ")).ToArray(); }

        static void Tap(string path) => PlayerHost.Player.Tap(path);

        /// <summary>The player touches a walking villager when nobody walks in front of it.</summary>
        static void WhenNobodyIsInFrontOf(GameObject go)
        {
            // `go` must carry a `Collider2D`, since `own.bounds` is read on every pass of the
            // loop.
            Collider2D own = go.GetComponent<Collider2D>();
            // Advances one frame at a time while any other enabled collider with a smaller z
            // covers the centre of `go`'s collider; a smaller z counts as in front here. It gives
            // up after 600 frames without asserting anything, so a villager still blocked then
            // makes the following tap or drag land on the wrong object.
            for (int i = 0; i < 600 && GameObject.FindObjectsOfType<Collider2D>().Any(c => c != own && c.enabled
                && c.transform.position.z < go.transform.position.z && c.OverlapPoint(own.bounds.center)); i++)
                Host.Frame();
        }

        /// <summary>An object's text as shown, without its markup.</summary>
        static string Text(string path) => System.Text.RegularExpressions.Regex.Replace(Find(path).GetComponent<TextMesh>().text, "<[^>]*>", "");

        /// <summary>The game's clock (the server's time) moves on by the seconds; a few frames run.</summary>
        static void PassTime(int seconds)
        {
            // `timeDiff` is an offset in milliseconds; the `L` makes the product long. For example
            // `PassTime(61)` adds 61000 and `PassTime(86400)` adds 86400000.
            DatabaseManager.timeDiff += seconds * 1000L;
            // Five frames give time-driven checks, such as construction or production timers, a
            // chance to see the shifted clock.
            Host.Frames(5);
        }

        /// <summary>Taps the free plot and chooses an arrow tower in the building dialog.</summary>
        void BuildArrowTowerOnTheFreePlot()
        {
            // The free plot's tower object opens the building dialog, and the second tap picks the
            // arrow tower in it.
            Tap("space_001(Clone)/SLGTower(Clone)");
            Tap("WindowManager/HouseDialogs/ChooseBuildingDialog/ChooseArrowTower/Button");
            // Three frames let the choice go through before callers look at calls or wood.
            Host.Frames(3);
        }

        [Fact]
        public void AHouseIsBuiltOnAFreePlotAndFinishesWhenItsTimeIsUp()
        {
            server = Play.StartGame();
            BuildArrowTowerOnTheFreePlot();
            // One tap must send exactly one start request; the JSON names the new house id 3 and
            // building type 2.
            Assert.Single(Calls(server, "TribalAction/startCreateHouse"));
            Assert.Contains("\"id\":3,\"type\":2", Calls(server, "TribalAction/startCreateHouse")[0]);
            // The tribe starts with 400 wood; an arrow tower costs 60 and the charge applies at
            // once, before the build is done.
            Assert.Equal(400 - 60, DatabaseManager.getRuntime().tribeInfo.wood);
            SLGTower tower = GameObject.FindObjectsOfType<SLGTower>().First(t => t.tower.id == 3);
            Assert.Equal("arrowTower_001(Clone)", tower.tower.name);
            // The new tower stands at the free plot's x of -8.4 seen in `TheVillageShows`.
            Assert.Equal(-8.4f, tower.transform.position.x, 2);
            Assert.True(tower.transform.Find("Construction").gameObject.activeSelf);
            // Nothing is finished yet, so no finish request may appear before the clock moves.
            Assert.Empty(Calls(server, "TribalAction/finishCreateHouse"));

            // 61 seconds passes the one-minute build time by one second, which triggers exactly
            // one finish request and removes the scaffolding.
            PassTime(61);
            Assert.Single(Calls(server, "TribalAction/finishCreateHouse"));
            Assert.Null(GameObject.Find("Construction"));
            // After completion the house record carries the coin profit type.
            Assert.Equal((int)HouseProfitType.Coin, DatabaseManager.getRuntime().tribeInfo.houses.Find(h => h.id == 3).profitType);
        }

        [Fact]
        public void ABuildingTheTribeCannotPayForIsRefused()
        {
            // Loads the default tribe reply from the test output folder, so it can be changed
            // before the game starts.
            string tribe = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "TribalAction", "readTribalInfo.json"));
            // The plain text replace only works if the file holds exactly `"wood": 400` with that
            // spacing; otherwise the tribe keeps 400 wood and the test fails on the dialog check.
            // 30 wood is below the arrow tower's cost of 60.
            server = Play.StartGame(Play.Replies(("TribalAction/readTribalInfo", tribe.Replace("\"wood\": 400", "\"wood\": 30"))));
            BuildArrowTowerOnTheFreePlot();
            // The refusal shows up as a `ConfirmDialog` whose `TextMeshEx` children include this
            // exact message text.
            Assert.Contains(Find("ConfirmDialog(Clone)").GetComponentsInChildren<TextMeshEx>(), t => t.text == "資源不足。");
            Assert.Empty(Calls(server, "TribalAction/startCreateHouse"));
            // Wood stays at 30 because nothing is charged when the build is refused.
            Assert.Equal(30, DatabaseManager.getRuntime().tribeInfo.wood);
        }

        [Fact]
        public void AFinishedHouseThatReachesTheNextTribeLevelShowsTheLevelUp()
        {
            string tribe = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "TribalAction", "readTribalInfo.json"));
            // The tribe experience is raised from 120 to 595, so the finished house's experience
            // carries the tribe past the next level.
            server = Play.StartGame(Play.Replies(("TribalAction/readTribalInfo", tribe.Replace("\"tribalExp\": 120", "\"tribalExp\": 595"))));
            BuildArrowTowerOnTheFreePlot();
            PassTime(61);
            // Three more seconds let the level-up request go out and its dialog appear.
            Host.Wait(3);
            // `Assert.Single` both requires exactly one level-up call and returns it for the body
            // check.
            Assert.Contains("\"tribalLevel\":4", Assert.Single(Calls(server, "TribalAction/upTribalLv")));
            TribalInfoObject info = DatabaseManager.getRuntime().tribeInfo;
            // After the level-up the tribe is at level 4 with 5 experience carried over.
            Assert.Equal((4, 5), (info.tribalLevel, info.tribalExp));
            var dialog = Find("TribeLevelUpDialog(Clone)").GetComponent<TribeLevelUpDialog>();
            Assert.False(dialog.isHiding());
            // Level 4 raises the limits of zoos, arrow towers, voodoo towers and walls.
            var limits = Find("TribeLevelUpDialog(Clone)/UnlockList/Content").GetComponentsInChildren<TextMesh>().Select(t => System.Text.RegularExpressions.Regex.Replace(t.text, "<[^>]*>", "").Split(' ').Last());
            // `Split(' ').Last()` keeps the last word of each line with its tags removed, for
            // example "Arrow tower x2" becomes "x2". The values are sorted before comparing, so
            // the list order in the dialog does not matter.
            Assert.Equal(new[] { "x2", "x2", "x3", "x3" }, limits.OrderBy(x => x));
            Tap("TribeLevelUpDialog(Clone)/Confirm");
            Host.Frames(3);
            // The confirm tap closes the dialog, which `isHiding` then reports.
            Assert.True(dialog.isHiding());
        }

        [Fact]
        public void AHouseBeingBuiltIsFinishedWithSoulGems()
        {
            server = Play.StartGame();
            BuildArrowTowerOnTheFreePlot();
            GameObject tower = GameObject.FindObjectsOfType<SLGTower>().First(t => t.tower.id == 3).gameObject;
            // Tapping a tower that is still being built offers to finish it for soul gems instead
            // of opening its edit dialog.
            Play.Tap(tower);
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Host.Frames(5);
            // A minute of building left costs one soul gem.
            Assert.Contains("\"soulGem\":1", Assert.Single(Calls(server, "TribalAction/speedUpCreateHouse")));
            // Starts from the default 50 soul gems and expects one to be taken.
            Assert.Equal(50 - 1, DatabaseManager.getRuntime().tribeInfo.soulGem);
            // Both the data flag and the scaffolding object must be gone.
            Assert.False(tower.GetComponent<SLGTower>().tower.isInConstruction);
            Assert.Null(GameObject.Find("Construction"));
        }

        [Fact]
        public void ADinoZooIsBuiltAtTheSign()
        {
            server = Play.StartGame();
            // The arena's x is read before building, to measure how far it moves afterwards.
            float arenaX = Find("Arena").transform.position.x;
            Tap("BuildZooSign(Clone)/Avatar");
            Tap("WindowManager/HouseDialogs/ChooseBuildingDialog/ChooseDinoZoo/Button");
            Host.Frames(5);
            // The new zoo goes to position 2, next to the existing zoo.
            Assert.Contains("\"positionID\":2", Assert.Single(Calls(server, "TribalAction/createDinoZoo")));
            ZooManager zooManager = Find("Managers").GetComponent<ZooManager>();
            Assert.Equal(2, zooManager.zoos.Count);
            // The new zoo is second in the manager's list and carries id 2.
            Assert.Equal(2, zooManager.zoos[1].id);
            Assert.Equal(68.7f, zooManager.zoos[1].transform.position.x, 2);
            // The buildings past the zoos move one zoo plot on.
            Assert.Equal(arenaX + ZooManager.landWidth, Find("Arena").transform.position.x, 2);
            // A dino zoo costs 150 of the starting 400 wood.
            Assert.Equal(400 - 150, DatabaseManager.getRuntime().tribeInfo.wood);
        }

        [Fact]
        public void ATowerIsUpgradedFromItsDialog()
        {
            server = Play.StartGame();
            // Opens the edit dialog of house 2, the arrow tower on slot 1.
            Tap("arrowTower_001(Clone)/SLGTower(Clone)");
            Assert.Equal("2/2", Text("WindowManager/HouseDialogs/TowerEditDialog/PeopleCount"));
            Tap("WindowManager/HouseDialogs/TowerEditDialog/ButtonUpgrade");
            Host.Frames(5);
            Assert.Contains("\"id\":2", Assert.Single(Calls(server, "TribalAction/upHouse")));
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            // House 2 moves from level 1 to level 2.
            Assert.Equal(2, tribe.houses.Find(h => h.id == 2).level);
            // Level 2 costs 150 wood and 80 stone; the tower gets its level 2 look.
            Assert.Equal((400 - 150, 300 - 80), (tribe.wood, tribe.stone));
            Assert.NotNull(Find("arrowTower_002(Clone)/SLGTower(Clone)"));
            // The level 1 prefab is replaced, not kept next to the new one.
            Assert.Null(GameObject.Find("arrowTower_001(Clone)"));
        }

        [Fact]
        public void AnUpgradeOfADamagedTowerIsRefusedAndTheRankIsReadAgain()
        {
            // The reply is replaced so that any upgrade request fails with response type 201.
            server = Play.StartGame(Play.Replies(("TribalAction/upHouse",
                "{\"isSuccess\": false, \"responseType\": {\"type\": 201, \"message\": \"damaged\"}}")));
            Tap("arrowTower_001(Clone)/SLGTower(Clone)");
            Tap("WindowManager/HouseDialogs/TowerEditDialog/ButtonUpgrade");
            Host.Frames(5);
            // After the refused upgrade the client asks for the rank again, and the runtime rank
            // becomes 120.
            Assert.Single(Calls(server, "TribalAction/readRank"));
            Assert.Equal(120, DatabaseManager.getRuntime().tribeInfo.rank);
            // Ten more frames let the error dialog appear after the rank reply.
            Host.Frames(10);
            Assert.NotNull(GameObject.Find("ConfirmDialog(Clone)"));
            Tap("ConfirmDialog(Clone)/OkButton");
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            Assert.Equal(1, tribe.houses.Find(h => h.id == 2).level);
            // The house stays at level 1 and none of the 400 wood is spent.
            Assert.Equal(400, tribe.wood);
        }

        [Fact]
        public void AVillagerDraggedOntoTheFirstDefenseSlotDefendsFirst()
        {
            server = Play.StartGame();
            Tap("arrowTower_001(Clone)/SLGTower(Clone)");
            // The tower dialog shows one display per resident; the one for villager id 4 (Zog) is
            // picked by its data, not by its place in the list.
            PeopleInTowerDisplay zog = GameObject.FindObjectsOfType<PeopleInTowerDisplay>().First(d => d.getPeople() != null && d.getPeople().id == 4);
            GameObject card = zog.infoDisplay.simpleVillagerEventListener.gameObject;
            Vector3 slot = Find("WindowManager/HouseDialogs/TowerEditDialog/TowerEditPage/Slot0").transform.position;
            // The drag offset is the slot's position minus the card's, so the card ends on
            // `Slot0`.
            Play.Drag(card, slot.x - card.transform.position.x, slot.y - card.transform.position.y);
            Assert.Equal("Zog", Text("WindowManager/HouseDialogs/TowerEditDialog/TowerEditPage/Slot0/Name"));
            // The new order lives only in the dialog until it closes; no request is sent while
            // dragging.
            Assert.Empty(Calls(server, "TribalAction/changeDefendedAreaPeopleSequence"));

            // The order is saved when the dialog closes.
            Tap("WindowManager/HouseDialogs/TowerEditDialog/ButtonCancel");
            Host.Frames(5);
            // Zog (4) now comes before villager 1, and the runtime house record matches what was
            // sent.
            Assert.Contains("\"defendedAreaPeopleSequence\":[4,1]", Assert.Single(Calls(server, "TribalAction/changeDefendedAreaPeopleSequence")));
            Assert.Equal(new[] { 4, 1 }, DatabaseManager.getRuntime().tribeInfo.houses.Find(h => h.id == 2).defendedAreaPeopleSequence);
        }

        [Fact]
        public void AVillagerWhoseStaminaStaysAtZeroForADayLeaves()
        {
            server = Play.StartGame();
            Host.Wait(17);
            // Waits until Zog is walking in the village as a figure, so the later check that the
            // figure is gone means something.
            Assert.Contains(GameObject.FindObjectsOfType<Villager>(), v => v.data != null && v.data.id == 4 && v.slgPeople != null);
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            // Spends 100 stamina directly on the runtime record to leave Zog at zero stamina.
            tribe.people.Find(p => p.id == 4).consumeStamina(100);
            // One hour at zero is not enough for Zog to leave, so no delete request goes out yet.
            PassTime(3600);
            Assert.Empty(Calls(server, "PeopleAction/deleteStaminaExhaustedPeople"));

            // A further 86400 seconds, one day, pushes the zero-stamina time past the limit; the
            // clock is then 90000 seconds ahead in total.
            PassTime(86400);
            Assert.Contains("\"peopleIds\":[4]", Assert.Single(Calls(server, "PeopleAction/deleteStaminaExhaustedPeople")));
            Assert.DoesNotContain(tribe.people, p => p.id == 4);
            // Zog is taken out of house 2 as well, leaving only villager 1.
            Assert.Equal(new[] { 1 }, tribe.houses.Find(h => h.id == 2).peopleInHouse);
            // The toast names the villager who left.
            Assert.Contains("Zog", Text("WindowManager/NaviBars/ToastNaviBar/Label"));
            // Its figure fades out of the village.
            Host.Wait(2);
            // The same check as at 213 now has to fail, after two seconds for the fade-out.
            Assert.DoesNotContain(GameObject.FindObjectsOfType<Villager>(), v => v.data != null && v.data.id == 4 && v.slgPeople != null);
        }

        [Fact]
        public void AVillagersStaminaIsRefilledWithHoneyInTheTowerDialog()
        {
            server = Play.StartGame();
            Tap("arrowTower_001(Clone)/SLGTower(Clone)");
            PeopleInTowerDisplay zog = GameObject.FindObjectsOfType<PeopleInTowerDisplay>().First(d => d.getPeople() != null && d.getPeople().id == 4);
            // Taps the stamina button on Zog's card in the tower dialog.
            Play.Tap(zog.infoDisplay.simpleAddStaminaBtnEventListener.gameObject);
            Host.Frames(5);
            Assert.Contains("\"peopleIds\":[4]", Assert.Single(Calls(server, "PeopleAction/peopleFullStamina")));
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            Assert.Equal(100, tribe.people.Find(p => p.id == 4).stamina);
            // Refilling to 100 costs 10 of the starting 40 honey.
            Assert.Equal(40 - 10, tribe.honey);
        }

        [Fact]
        public void AVillagerDraggedOntoAHouseOfItsKindMovesIn()
        {
            server = Play.StartGame();
            Host.Wait(17);
            Villager zog = GameObject.FindObjectsOfType<Villager>().First(v => v.data != null && v.data.id == 4);
            GameObject body = zog.slgPeople.gameObject;
            // The drag starts from the villager's own position, so nothing may be in front of it
            // first.
            WhenNobodyIsInFrontOf(body);
            // The drag is purely horizontal, from the body to the farmhouse's x.
            Play.Drag(body, Find("Farmhouse(Clone)").transform.position.x - body.transform.position.x, 0);
            Host.Frames(5);
            // The farmhouse is house 5.
            Assert.Contains("\"peopleId\":4,\"houseId\":5", Assert.Single(Calls(server, "PeopleAction/peopleChangeHouse")));
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            // Zog (4) joins villager 3 in the farmhouse and leaves house 2 with only villager 1.
            Assert.Equal(new[] { 3, 4 }, tribe.houses.Find(h => h.id == 5).peopleInHouse);
            Assert.Equal(new[] { 1 }, tribe.houses.Find(h => h.id == 2).peopleInHouse);
        }

        /// <summary>The server's newcomer: a farmer (profession 101) who lives in a farmhouse.</summary>
        static string Newcomer() => Play.Replies(("PeopleAction/readPeopleCandidate", "{\"isSuccess\":true,\"now\":{{now}},\"data\":"
            + "{\"people\":{\"id\":9,\"profession\":101,\"maxStamina\":100,\"stamina\":100,\"element\":2},\"avatarID\":1,\"vipSequenceSize\":0}}"));

        /// <summary>Waits until the Maiasaura has set the newcomer down at the stop sign.</summary>
        static GameObject WaitForTheNewcomer()
        {
            SLGpeopleManager people = Find("Managers").GetComponent<SLGpeopleManager>();
            // Polls up to 900 frames for a newcomer that is set and announced; the assert below
            // turns a timeout into a clear failure.
            for (int i = 0; i < 900 && (people.newPeople == null || !people.showNewPeopleNotification); i++)
                Host.Frame();
            Assert.NotNull(people.newPeople);
            GameObject body = people.newPeople.slgPeople.gameObject;
            // One more second lets the newcomer settle before it is checked for blockers and
            // returned.
            Host.Wait(1);
            WhenNobodyIsInFrontOf(body);
            return body;
        }

        static void DragOntoTheFarmhouse(GameObject body)
        {
            // Shares the horizontal drag used for resident villagers; the offset is taken from the
            // body's position at the time of the call.
            Play.Drag(body, Find("Farmhouse(Clone)").transform.position.x - body.transform.position.x, 0);
            Host.Frames(5);
        }

        [Fact]
        public void ANewcomerBroughtByTheMaiasauraMovesIntoAHouseOfItsKind()
        {
            server = Play.StartGame(Newcomer());
            GameObject newcomer = WaitForTheNewcomer();
            // Only one candidate request is made while the game waits for the newcomer.
            Assert.Single(Calls(server, "PeopleAction/readPeopleCandidate"));
            // The event bar takes the camera to the newcomer, who is pointed at with a drag hint after a while.
            Tap("newCommerBtn");
            // Eight seconds let the camera move and the drag hint appear.
            Host.Wait(8);
            Assert.True(Find("Managers/PointerDragD(Clone)").activeSelf);
            DragOntoTheFarmhouse(newcomer);
            Assert.Contains("\"peopleId\":9,\"houseId\":5", Assert.Single(Calls(server, "PeopleAction/peopleChangeHouse")));
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            Assert.Contains(tribe.people, p => p.id == 9);
            // The newcomer (9) joins villager 3 in the farmhouse.
            Assert.Equal(new[] { 3, 9 }, tribe.houses.Find(h => h.id == 5).peopleInHouse);
            // Once placed, the newcomer is no longer the manager's pending newcomer.
            Assert.Null(Find("Managers").GetComponent<SLGpeopleManager>().newPeople);
        }

        [Fact]
        public void ANewcomerWhoMovedInWalksTheVillageAsOneFigure()
        {
            server = Play.StartGame(Newcomer());
            DragOntoTheFarmhouse(WaitForTheNewcomer());
            // Twelve seconds let the newcomer leave the house and walk; `Assert.Single` then fails
            // if the newcomer shows up as two figures.
            Host.Wait(12);
            Assert.Single(GameObject.FindObjectsOfType<Villager>(), v => v.data != null && v.data.id == 9 && v.slgPeople != null);
        }

        [Fact]
        public void ANewcomerAtAFullHouseMakesRoomBySendingAVillagerAwayFromTheComparisonDialog()
        {
            server = Play.StartGame(Newcomer());
            Host.Wait(17);
            GameObject zog = GameObject.FindObjectsOfType<Villager>().First(v => v.data != null && v.data.id == 4).slgPeople.gameObject;
            WhenNobodyIsInFrontOf(zog);
            // Moving Zog in first fills the farmhouse (3 and 4), so the newcomer's drop cannot
            // simply be accepted.
            DragOntoTheFarmhouse(zog);
            DragOntoTheFarmhouse(WaitForTheNewcomer());
            // The farmhouse is full: the newcomer is set beside the villagers of its kind.
            var cards = GameObject.FindObjectsOfType<VillagerComparisonDisplay>().Where(c => c.people != null && c.transform.localPosition.z < 1).ToArray();
            // The cards show villagers 1, 3 and 4, sorted by id before comparing.
            Assert.Equal(new[] { 1, 3, 4 }, cards.Select(c => c.people.id).OrderBy(x => x));
            // Pressing the function button on villager 3's card asks to send it away, and the yes
            // button confirms.
            Play.Tap(cards.First(c => c.people.id == 3).peopleInfo.functionBtnEventListener.gameObject);
            Tap("YesNoDialog(Clone)/YesButton");
            Host.Frames(5);
            Assert.Contains("\"peopleId\":3", Assert.Single(Calls(server, "PeopleAction/peopleDel")));
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            Assert.DoesNotContain(tribe.people, p => p.id == 3);

            Tap("WindowManager/HouseDialogs/VillagerComparisonDialog/CancelBtn");
            Host.Frames(5);
            // The newcomer still stands at the farmhouse: it is picked up and set down there again.
            GameObject newcomer = WaitForTheNewcomer();
            // Moving the newcomer two units left first means the next drag starts away from the
            // farmhouse, and its offset is recomputed from there.
            Play.Drag(newcomer, -2, 0);
            DragOntoTheFarmhouse(newcomer);
            // Villager 3's place now goes to the newcomer, leaving Zog (4) and the newcomer (9).
            Assert.Equal(new[] { 4, 9 }, tribe.houses.Find(h => h.id == 5).peopleInHouse);
        }

        /// <summary>
        /// Path of the first work slot in the production dialog, shared by the production tests.
        /// </summary>
        const string WorkArea = "WindowManager/HouseDialogs/ProduceDialog/ProduceEditPage/Slot0";

        /// <summary>Opens the farmhouse and drags Brok from its villagers onto the work area.</summary>
        static ProduceSlotDisplay PutBrokToWorkAtTheFarmhouse()
        {
            // The farmhouse must be uncovered before tapping it opens its production dialog.
            WhenNobodyIsInFrontOf(Find("Farmhouse(Clone)"));
            Tap("Farmhouse(Clone)");
            // Brok is villager id 3; his card is found among the labour displays by his data.
            LaborInfoDisplay brok = GameObject.FindObjectsOfType<LaborInfoDisplay>().First(l => l.getPeople() != null && l.getPeople().id == 3);
            GameObject card = brok.infoDisplay.simpleVillagerEventListener.gameObject;
            Vector3 slot = Find(WorkArea).transform.position;
            Play.Drag(card, slot.x - card.transform.position.x, slot.y - card.transform.position.y);
            // Five frames let the start request go through; the returned slot display is the one
            // the callers check for processing, collecting or idling.
            Host.Frames(5);
            return Find(WorkArea).GetComponent<ProduceSlotDisplay>();
        }

        [Fact]
        public void AHouseWithoutAProductionInTheSettingsOpensWithItsVillagersAndNoWorkArea()
        {
            // The default world's settings name no production of the apiary.
            server = Play.StartGame();
            WhenNobodyIsInFrontOf(Find("Apiary(Clone)"));
            Tap("Apiary(Clone)");
            Host.Frames(3);
            // The dialog still opens and its villager list is shown, but the work slot stays
            // hidden.
            Assert.False(Find("WindowManager/HouseDialogs/ProduceDialog/ProduceEditPage/PeopleScroll").GetComponent<UIScrollField>().isHiding());
            Assert.True(Find(WorkArea).GetComponent<ProduceSlotDisplay>().isHiding());
        }

        [Fact]
        public void AVillagerDraggedOntoAWorkAreaStartsProducingForCoins()
        {
            server = Play.StartGame();
            ProduceSlotDisplay area = PutBrokToWorkAtTheFarmhouse();
            // Production 111 is started by villager 3 and paid in coins (resource type 1).
            Assert.Contains("\"produceId\":111,\"peopleId\":3,\"resourceType\":1", Assert.Single(Calls(server, "TribalAction/startProduceResource")));
            // It costs 100 of the starting 5000 coins.
            Assert.Equal(5000 - 100, DatabaseManager.getRuntime().tribeInfo.coin);
            Assert.True(area.isProcessing());
            // The runtime production list is keyed by production id and records the worker.
            Assert.Equal(3, DatabaseManager.getRuntime().tribeInfo.produceDataList[111].peopleID);
        }

        [Fact]
        public void AFinishedProductionIsHarvestedAndCostsTheWorkerStamina()
        {
            server = Play.StartGame();
            ProduceSlotDisplay area = PutBrokToWorkAtTheFarmhouse();
            // 601 seconds passes the ten-minute production by one second, so the slot switches to
            // collecting.
            PassTime(601);
            Assert.True(area.isCollecting());
            Tap(WorkArea + "/CollectingPanel/CollectCollider");
            Host.Wait(3);
            Assert.Contains("\"produceId\":111", Assert.Single(Calls(server, "TribalAction/harvestProduceResource")));
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            // The harvest adds 12 grass to the starting 80.
            Assert.Equal(80 + 12, tribe.grass);
            // The worker's stamina drops once the harvest is shown and confirmed.
            Host.Wait(10);
            Tap(WorkArea + "/ConfirmPanel/ConfirmCollider");
            Assert.Equal(100 - 15, tribe.people.Find(p => p.id == 3).stamina);
            // After confirmation production 111 is removed and the slot is idle again.
            Assert.False(tribe.produceDataList.ContainsKey(111));
            Assert.True(area.isIdling());
        }

        [Fact]
        public void AProductionIsFinishedWithSoulGems()
        {
            server = Play.StartGame();
            ProduceSlotDisplay area = PutBrokToWorkAtTheFarmhouse();
            // The speed-up button opens the soul gem confirmation, and the yes tap pays for it.
            Tap(WorkArea + "/ProcessingPanel/SpeedUpBtn");
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Host.Frames(5);
            // Ten minutes left cost one soul gem.
            Assert.Contains("\"produceId\":111,\"soulGem\":1", Assert.Single(Calls(server, "TribalAction/speedUpHarvestProduceResource")));
            Assert.Equal(50 - 1, DatabaseManager.getRuntime().tribeInfo.soulGem);
            // Paying finishes the production at once, so the slot goes straight to collecting.
            Assert.True(area.isCollecting());
        }

        [Fact]
        public void AHarvestIntoAFullStorageIsWarnedOfFirst()
        {
            server = Play.StartGame();
            PutBrokToWorkAtTheFarmhouse();
            PassTime(601);
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            // A tribe of level 3 stores 3000 grass.
            tribe.grass = 3000;
            Tap(WorkArea + "/CollectingPanel/CollectCollider");
            // Declining the warning sends nothing.
            Tap("YesNoDialog(Clone)/NoButton");
            Host.Frames(5);
            Assert.Empty(Calls(server, "TribalAction/harvestProduceResource"));

            // Harvested all the same, nothing more fits.
            Tap(WorkArea + "/CollectingPanel/CollectCollider");
            Tap("YesNoDialog(Clone)/YesButton");
            Host.Wait(3);
            Assert.Single(Calls(server, "TribalAction/harvestProduceResource"));
            // Grass stays at the cap because what does not fit is lost.
            Assert.Equal(3000, tribe.grass);
        }

        [Fact]
        public void AWorkAreaIsPaidWithSoulGemsWhenCoinsAreShortAndTheDialogAsksForThoseGems()
        {
            server = Play.StartGame();
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            // 50 coins fall short of the 100 a work area costs, so starting it asks for soul gems.
            tribe.coin = 50;
            PutBrokToWorkAtTheFarmhouse();
            // 100 coins stand for one soul gem.
            Assert.Equal("1", Text("ConfirmSpendSoulgemDialog(Clone)/CostLabel"));
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Host.Frames(5);
            Assert.Contains("\"resourceType\":2", Assert.Single(Calls(server, "TribalAction/startProduceResource")));
            // Resource type 2 pays with soul gems: coins stay at 50 and one of the 50 gems is
            // taken.
            Assert.Equal((50, 50 - 1), (tribe.coin, tribe.soulGem));
        }

        [Fact]
        public void ATowersCoinsAreHarvestedFromItsBubble()
        {
            server = Play.StartGame();
            SLGTower tower = GameObject.FindObjectsOfType<SLGTower>().First(t => t.tower.id == 2);
            // `getCurrentProfit` is truncated to an int, for example 3.7 becomes 3. The same
            // number must appear in the request body and be added to the coins, and the test needs
            // at least one coin to have built up.
            int coins = (int)tower.getCurrentProfit();
            Assert.True(coins >= 1);
            Tap("arrowTower_001(Clone)/SLGTower(Clone)/HarvestCoinBubble");
            Host.Frames(5);
            Assert.Contains("\"houseId\":2,\"harvestCoin\":" + coins, Assert.Single(Calls(server, "TribalAction/harvestCoin")));
            Assert.Equal(5000 + coins, DatabaseManager.getRuntime().tribeInfo.coin);
            // Harvesting removes the bubble.
            Assert.Null(GameObject.Find("HarvestCoinBubble"));
        }

        [Fact]
        public void TheDailySoulGemsAreCollectedOnceADayAtTheFortuneSculpture()
        {
            server = Play.StartGame();
            Tap("FortuneSculpture(Clone)");
            // The second tap must not send another request: there is one call and a single +5 on
            // the 50 gems.
            Tap("FortuneSculpture(Clone)");
            Host.Frames(5);
            Assert.Single(Calls(server, "TribalAction/harvestDailyIncome"));
            Assert.Equal(50 + 5, DatabaseManager.getRuntime().tribeInfo.soulGem);
        }

        [Fact]
        public void AVillagerAsksForHelpAndTheHelpIsRewarded()
        {
            server = Play.StartGame();
            SLGtribalManager events = Find("Managers").GetComponent<SLGtribalManager>();
            // 51 seconds of play make the tribe start its first event.
            Host.Wait(51);
            Assert.Single(Calls(server, "TribalAction/startTribalEvent"));
            SLGpeople issuer = events.eventIssuer;
            Assert.NotNull(issuer);
            // The chosen villager has to be running the event behaviour when it is tapped.
            Assert.IsAssignableFrom<AItribalEvent>(issuer.aiCtrl.getCurrentAI());
            WhenNobodyIsInFrontOf(issuer.gameObject);
            Play.Tap(issuer.gameObject);
            Host.Frames(5);
            Assert.Contains("\"acceptBuying\":true", Assert.Single(Calls(server, "TribalAction/endTribalEvent")));
            Assert.Equal(10, DatabaseManager.getRuntime().tribeInfo.friendlyPoint);
            // Accepting the event gives 10 friendly points and clears the issuer.
            Assert.Null(events.eventIssuer);
        }

        [Fact]
        public void AnEventNoVillagerIsThereToAskForIsDroppedAndTheNextOneIsStillAskedFor()
        {
            string tribe = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "TribalAction", "readTribalInfo.json"));
            // The regular expression empties the `people` array of the tribe reply, so no villager
            // exists to take on the event.
            server = Play.StartGame(Play.Replies(("TribalAction/readTribalInfo", System.Text.RegularExpressions.Regex.Replace(tribe, "\"people\": \\[[^\\]]*\\]", "\"people\": []"))));
            Host.Wait(51);
            Assert.Single(Calls(server, "TribalAction/startTribalEvent"));
            // Sixty more seconds bring a second start request, so the dropped event does not stop
            // later ones.
            Host.Wait(60);
            Assert.Equal(2, Calls(server, "TribalAction/startTribalEvent").Length);
        }

        [Fact]
        public void AMailWithAGiftIsReadAtThePostOfficeAndTheGiftTaken()
        {
            server = Play.StartGame();
            Tap("PostOffice(Clone)/Avatar");
            Assert.Equal("Welcome", Text("WindowManager/HouseDialogs/ReadMailDialog/Title"));
            Assert.Equal("Chief Council", Text("WindowManager/HouseDialogs/ReadMailDialog/SenderName"));
            Tap("WindowManager/HouseDialogs/ReadMailDialog/Confirm");
            Host.Frames(5);
            // Mail 11 is accepted, which adds its 300-coin gift to 5000 and empties the mailbox.
            Assert.Contains("\"mailId\":11,\"accept\":true", Assert.Single(Calls(server, "MailAction/receiveMail")));
            Assert.Equal(5000 + 300, DatabaseManager.getRuntime().tribeInfo.coin);
            Assert.Empty(DatabaseManager.getRuntime().mailbox.mails);
        }

        [Fact]
        public void AFinishedEvoItemIsHarvestedAtTheWorkshopAndItsProductionStartsAgain()
        {
            server = Play.StartGame();
            // Starting the game with a finished relic, a single tap on the workshop collects it
            // without opening the dialog.
            Tap("EvoWorkshop_001(Clone)");
            Host.Frames(5);
            Assert.Contains("\"evoItemId\":11", Assert.Single(Calls(server, "TribalAction/harvestEvoItem")));
            // `isSomethingDone` goes false once the finished item is taken.
            Assert.False(Find("EvoWorkshop_001(Clone)").GetComponent<EvoWorkshop>().isSomethingDone);
            // One production makes two of the first relic; the tribe had one.
            Assert.Equal(3, DatabaseManager.getRuntime().tribeInfo.backpack.Find(i => i.type == 11).amount);
        }

        /// <summary>
        /// Ends with "/" so slot paths can be appended; `TrimEnd` gives the dialog's own path.
        /// </summary>
        const string Workshop = "WindowManager/HouseDialogs/EvoWorkshopDialog/";

        [Fact]
        public void TheWorkshopsDialogStartsAnIdleProductionAndFinishesARunningOneForSoulGems()
        {
            // The third relic's production is idle.
            string tribe = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "TribalAction", "readTribalInfo.json"));
            // Production 13's start time becomes 0 instead of the `{{now}}` token. The replacement
            // needs this exact text from the reply file.
            server = Play.StartGame(Play.Replies(("TribalAction/readTribalInfo", tribe.Replace("{\"id\": 13, \"resourceType\": 1, \"startTime\": {{now}}}", "{\"id\": 13, \"resourceType\": 1, \"startTime\": 0}"))));
            // The first tap collects the finished relic; with none left finished the next opens the dialog.
            Tap("EvoWorkshop_001(Clone)");
            Host.Frames(5);
            Tap("EvoWorkshop_001(Clone)");
            Host.Frames(3);
            Assert.False(Find(Workshop.TrimEnd('/')).GetComponent<EvoWorkshopDialog>().isHiding());
            // The idle slot offers production, not a speed-up.
            Assert.True(Find(Workshop + "Slot2/SpeedUpButton").GetComponent<UIButton>().isHiding());
            Tap(Workshop + "Slot2/ProduceButton");
            Host.Frames(5);
            // The whole recorded call is compared, body included: relic 13 paid in resource type
            // 1.
            Assert.Equal("TribalAction/produceEvoItem {\"evoItemId\":13,\"resourceType\":1}", Assert.Single(Calls(server, "TribalAction/produceEvoItem")));
            // Once production starts, the slot offers a speed-up.
            Assert.False(Find(Workshop + "Slot2/SpeedUpButton").GetComponent<UIButton>().isHiding());
            // The second relic has an hour left: six soul gems.
            Tap(Workshop + "Slot1/SpeedUpButton");
            Host.Frames(3);
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Host.Frames(5);
            Assert.Equal("TribalAction/speedUpHarvestEvoItem {\"evoItemId\":12,\"soulGem\":6}", Assert.Single(Calls(server, "TribalAction/speedUpHarvestEvoItem")));
            Assert.Equal(50 - 6, DatabaseManager.getRuntime().tribeInfo.soulGem);
            // Finishing relic 12 for six gems leaves the tribe with one of it.
            Assert.Equal(1, DatabaseManager.getRuntime().tribeInfo.backpack.Find(i => i.type == 12).amount);
        }

        [Fact]
        public void TheEventBarTakesTheCameraToTheWorkshopWhenAnEvoItemIsDone()
        {
            server = Play.StartGame();
            // Two frames let the event bar's button appear before it is tapped.
            Host.Frames(2);
            Tap("isAnyEvoItemDoneBtn");
            Host.Wait(2);
            float workshopX = Find("EvoWorkshop_001(Clone)").transform.position.x;
            // The camera ends one unit right of the workshop, compared to one decimal.
            Assert.Equal(workshopX + 1, Camera.main.transform.position.x, 1);
        }

        [Fact]
        public void FinishingABuildingCostsASoulGemForEachStartedTenMinutesLeft()
        {
            server = Play.StartGame();
            // A wall takes 25 minutes to build.
            Tap("space_001(Clone)/SLGTower(Clone)");
            Tap("WindowManager/HouseDialogs/ChooseBuildingDialog/ChooseWall/Button");
            Host.Frames(3);
            // Four minutes of a 25-minute build pass (240000 ms into `timeDiff`) before the
            // speed-up is asked for.
            PassTime(4 * 60);
            // The wall becomes house 3, like the arrow tower on the same plot.
            Play.Tap(GameObject.FindObjectsOfType<SLGTower>().First(t => t.tower.id == 3).gameObject);
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Host.Frames(5);
            // 21 minutes left: three started ten-minute spans.
            Assert.Contains("\"soulGem\":3", Assert.Single(Calls(server, "TribalAction/speedUpCreateHouse")));
            // Three of the 50 soul gems are taken.
            Assert.Equal(50 - 3, DatabaseManager.getRuntime().tribeInfo.soulGem);
        }

        [Fact]
        public void TheHouseNaviBarStepsFromATowerToTheFreePlotBesideIt()
        {
            server = Play.StartGame();
            Tap("arrowTower_001(Clone)/SLGTower(Clone)");
            // Both dialogs are fetched up front, so each one's visibility can be checked after the
            // step.
            var towerDialog = Find("WindowManager/HouseDialogs/TowerEditDialog").GetComponent<TowerEditDialog>();
            var chooseDialog = Find("WindowManager/HouseDialogs/ChooseBuildingDialog").GetComponent<ChooseBuildingDialog>();
            Assert.False(towerDialog.isHiding());
            // The left button of the house navigation bar steps to the neighbouring slot on the
            // left.
            Tap("CameraPivot/UIAnchors/Left/LeftBtn");
            Host.Frames(5);
            // The free plot on slot 2 is left of the tower: its building dialog opens in place of the tower's.
            Assert.True(towerDialog.isHiding());
            Assert.False(chooseDialog.isHiding());
        }
    }
}
