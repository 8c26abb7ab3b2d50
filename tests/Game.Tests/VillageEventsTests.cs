/*
 * Tests for the village's buildings and events: the healing shrine, watchtower explorations, the
 * house of chiefs, a friend's backpacker at the back door, and ghost fires after a raid. Each test
 * starts the game on replies edited from the default tribe file through TribeWith, drives the
 * buildings with taps and drags, and moves the game clock with PassTime. It then checks the
 * recorded server calls, the tribe data and the state of the dialogs. In the reply JSON, a {{now}}
 * placeholder can carry an offset in milliseconds; for example, {{now-60000}} is a minute ago.
 */
using System;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so server only ever holds that test's game.
    /// Dispose closes it.
    /// </summary>
    public class VillageEventsTests : IDisposable
    {
        GameServer server;

        public void Dispose() => server?.Dispose();

        /// <summary>
        /// Short forms of GameObject.Find and the player's tap by path, to keep the scene paths
        /// readable.
        /// </summary>
        static GameObject Find(string path) => GameObject.Find(path);

        static void Tap(string path) => PlayerHost.Player.Tap(path);

        /// <summary>An object's text as shown, without its markup.</summary>
        static string Text(string path) => System.Text.RegularExpressions.Regex.Replace(Find(path).GetComponent<TextMesh>().text, "<[^>]*>", "");

        /// <summary>
        /// Same filter as in the store tests. Each entry is the API name, a space and the request
        /// JSON, copied out while the lock is held.
        /// </summary>
        static string[] Calls(GameServer s, string api) { lock (s.Calls) return s.Calls.Where(c => c.StartsWith(api + " ")).ToArray(); }

        /// <summary>The default world's tribe reply with the edit made to it.</summary>
        static (string, string) TribeWith(string oldText, string newText)
        {
            string tribe = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "TribalAction", "readTribalInfo.json"));
            // Fails here if the default file no longer contains the text. Without this check,
            // Replace would quietly leave the reply unedited.
            Assert.Contains(oldText, tribe);
            // The API name and the edited JSON, in the form Play.Replies takes.
            return ("TribalAction/readTribalInfo", tribe.Replace(oldText, newText));
        }

        /// <summary>The game's clock (the server's time) moves on by the seconds; a few frames run.</summary>
        static void PassTime(int seconds)
        {
            // timeDiff is in milliseconds. The long multiplication keeps a large number of seconds
            // from overflowing int.
            DatabaseManager.timeDiff += seconds * 1000L;
            Host.Frames(5);
        }

        /// <summary>
        /// Path prefix of the shrine dialog and its children.
        /// </summary>
        const string Shrine = "WindowManager/HouseDialogs/HealingShrineDialog/";

        /// <summary>Zog is exhausted; the player opens the shrine and drags the first patient onto its slot.</summary>
        static void HealZog()
        {
            // Villager 4 is drained of 100 stamina, which makes it a patient.
            DatabaseManager.getRuntime().tribeInfo.people.Find(p => p.id == 4).consumeStamina(100);
            Tap("HealingShrine(Clone)");
            // The card dragged is the villager listener of the first patient row in the list.
            GameObject card = Find(Shrine + "PatientList/Content").GetComponentInChildren<HealingShrineDisplay>().peopleInfo.simpleVillagerEventListener.gameObject;
            Vector3 slot = Find(Shrine + "Slot0/DropArea").transform.position;
            // The drag offset is the slot's position minus the card's, so the card ends on the
            // drop area.
            Play.Drag(card, slot.x - card.transform.position.x, slot.y - card.transform.position.y);
            Host.Frames(5);
        }

        [Fact]
        public void AnExhaustedVillagerIsHealedAtTheShrineForCoinsAndCollectedWhenHealed()
        {
            server = Play.StartGame();
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            People zog = tribe.people.Find(p => p.id == 4);
            HealZog();
            // The first slot of the shrine (type 14) is produce 141: ten minutes for 100 coins.
            Assert.Contains("\"produceId\":141,\"peopleId\":4,\"resourceType\":1", Assert.Single(Calls(server, "TribalAction/startProduceResource")));
            // The default 5000 coins less the 100 for the heal.
            Assert.Equal(5000 - 100, tribe.coin);
            HealingShrineSlotDisplay slotDisplay = Find(Shrine + "Slot0").GetComponent<HealingShrineSlotDisplay>();
            Assert.True(slotDisplay.isProcessing());
            // The villager in the slot has left the list of patients.
            Assert.DoesNotContain(Find(Shrine + "PatientList/Content").GetComponentsInChildren<HealingShrineDisplay>(), r => !r.isHiding());

            // 601 seconds is one second past the ten-minute heal, so the slot should be
            // collecting.
            PassTime(601);
            Assert.True(slotDisplay.isCollecting());
            Tap(Shrine + "Slot0/CollectingPanel");
            Host.Frames(5);
            Assert.Contains("\"produceId\":141", Assert.Single(Calls(server, "TribalAction/harvestProduceResource")));
            // The harvest restores Zog to 100 stamina and removes produce 141 from the tribe's
            // list.
            Assert.Equal(100, zog.stamina);
            Assert.True(slotDisplay.isIdling());
            Assert.False(tribe.produceDataList.ContainsKey(141));
        }

        [Fact]
        public void WithTooFewCoinsTheShrineAsksForTheSoulGemPriceAndTakesIt()
        {
            server = Play.StartGame();
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            // 50 coins is short of the 100 the heal costs, so the shrine asks for soul gems
            // instead.
            tribe.coin = 50;
            HealZog();
            // 100 coins stand for one soul gem.
            Assert.Equal("1", Text("ConfirmSpendSoulgemDialog(Clone)/CostLabel"));
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Host.Frames(5);
            // resourceType 2 pays in soul gems, where the coin payment above used 1.
            Assert.Contains("\"resourceType\":2", Assert.Single(Calls(server, "TribalAction/startProduceResource")));
            // The coins stay at 50, and the soul gems go from the default 50 to 49.
            Assert.Equal((50, 50 - 1), (tribe.coin, tribe.soulGem));
        }

        [Fact]
        public void AHealingSpedUpWithSoulGemsIsReadyToCollectAtOnce()
        {
            server = Play.StartGame();
            HealZog();
            // With the heal just started, speeding it up asks for soul gems, and Yes confirms.
            Tap(Shrine + "Slot0/ProcessingPanel/SpeedUpButton");
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Host.Frames(5);
            // Ten minutes left: one soul gem.
            Assert.Contains("\"produceId\":141,\"soulGem\":1", Assert.Single(Calls(server, "TribalAction/speedUpHarvestProduceResource")));
            Assert.Equal(50 - 1, DatabaseManager.getRuntime().tribeInfo.soulGem);
            // After the speed-up, the slot can be collected without any time passing.
            Assert.True(Find(Shrine + "Slot0").GetComponent<HealingShrineSlotDisplay>().isCollecting());
        }

        [Fact]
        public void TheWatchtowerShowsTheDinoOutAndSendsAnotherOneToExploreAnotherZone()
        {
            // Rex is out in zone 2 since a minute.
            var (api, tribe) = TribeWith("{\"id\": 2, \"level\": 1, \"exp\": 0}", "{\"id\": 2, \"level\": 1, \"exp\": 0, \"dinoId\": 1, \"startTime\": {{now-60000}}}");
            server = Play.StartGame(Play.Replies((api, tribe.Replace("\"nickname\": \"Rex\",", "\"nickname\": \"Rex\", \"discoverId\": 2,"))));
            // Seventeen seconds of waiting let the village load before the watchtower is tapped.
            Host.Wait(17);
            Tap("DinoLab(Clone)/Watchtower");
            Host.Frames(3);
            const string Tower = "WindowManager/HouseDialogs/WatchtowerDialog/";
            Assert.False(Find(Tower.TrimEnd('/')).GetComponent<WatchtowerDialog>().isHiding());
            // Zone 2 is busy, so its explore button is hidden.
            Assert.True(Find(Tower + "Zone2/ExploreButton").GetComponent<UIButton>().isHiding());
            Tap(Tower + "Zone1/ExploreButton");
            Host.Wait(1);
            Assert.Single(Find(Tower + "Zone2/DinoAnchor").GetComponentsInChildren<Dino>());
            // The request names zone 1, dino 2 and payment type 1.
            Assert.Equal("TribalAction/startDiscover {\"discoverId\":1,\"dinoId\":2,\"resourceType\":1}", Assert.Single(Calls(server, "TribalAction/startDiscover")));
            // Zone 1's hour runs; zone 2's two hours have a minute less.
            Assert.StartsWith("59M5", Text(Tower + "Zone1/Time"));
            Assert.True(Find(Tower + "Zone1/ExploreButton").GetComponent<UIButton>().isHiding());
            Assert.StartsWith("1H58M", Text(Tower + "Zone2/Time"));
            Assert.Single(Find(Tower + "Zone1/DinoAnchor").GetComponentsInChildren<Dino>());
        }

        /// <summary>
        /// Shared by the watchtower tests below; the first watchtower test declares its own local
        /// copy.
        /// </summary>
        const string Tower = "WindowManager/HouseDialogs/WatchtowerDialog/";

        /// <summary>Tri has explored zone 1 (60 of its 100 exp) for two hours, one more than it takes; Rex zone 2 for a minute. The watchtower opens.</summary>
        void OpenTheWatchtowerWithTwoDinosOut()
        {
            // Zone 1 gets 60 exp, dino 2 and a start two hours ago. Zone 2 gets dino 1 and a start
            // a minute ago.
            string tribe = TribeWith("{\"id\": 1, \"level\": 1, \"exp\": 0}, {\"id\": 2, \"level\": 1, \"exp\": 0}",
                "{\"id\": 1, \"level\": 1, \"exp\": 60, \"dinoId\": 2, \"startTime\": {{now-7200000}}}, {\"id\": 2, \"level\": 1, \"exp\": 0, \"dinoId\": 1, \"startTime\": {{now-60000}}}").Item2;
            // Both dinos are marked with the zone they are in, matching the zone entries above.
            server = Play.StartGame(Play.Replies(("TribalAction/readTribalInfo", tribe.Replace("\"nickname\": \"Rex\",", "\"nickname\": \"Rex\", \"discoverId\": 2,").Replace("\"nickname\": \"Tri\",", "\"nickname\": \"Tri\", \"discoverId\": 1,"))));
            Host.Wait(17);
            Tap("DinoLab(Clone)/Watchtower");
            Host.Frames(3);
        }

        /// <summary>The rewards dialog shows; after the exp has run up, a tap anywhere adds the gifts and closes it.</summary>
        static void TakeTheRewards()
        {
            ExploreRewardsDialog rewards = Find("WindowManager/HouseDialogs/ExploreRewardsDialog").GetComponent<ExploreRewardsDialog>();
            Assert.False(rewards.isHiding());
            // Two seconds let the exp count-up finish before the tap closes the dialog.
            Host.Wait(2);
            int coins = DatabaseManager.getRuntime().tribeInfo.coin;
            Tap("WindowManager/HouseDialogs/ExploreRewardsDialog/ConfirmArea");
            Host.Frames(3);
            Assert.True(rewards.isHiding());
            // In both uses here, the collected exploration gives 200 coins.
            Assert.Equal(coins + 200, DatabaseManager.getRuntime().tribeInfo.coin);
        }

        [Fact]
        public void AFinishedExplorationIsCollectedWithItsRewardsAndExpAndTheFullZoneLevelsUp()
        {
            OpenTheWatchtowerWithTwoDinosOut();
            // Zone 1 is finished, so it offers no speed-up. Zone 2 is still running, so it offers
            // no end.
            Assert.True(Find(Tower + "Zone1/SpeedUpButton").GetComponent<UIButton>().isHiding());
            Assert.True(Find(Tower + "Zone2/EndButton").GetComponent<UIButton>().isHiding());
            Tap(Tower + "Zone1/EndButton");
            Host.Frames(5);
            Assert.Equal("TribalAction/endDiscover {\"discoverId\":1,\"dinoId\":2}", Assert.Single(Calls(server, "TribalAction/endDiscover")));
            Assert.Equal("LV1", Text("WindowManager/HouseDialogs/ExploreRewardsDialog/Level"));
            TakeTheRewards();
            Discovery zone1 = DatabaseManager.getRuntime().tribeInfo.discovery[0];
            // 60 exp plus the 40 from this exploration makes 100, the amount needed for the next
            // level.
            Assert.Equal(100, zone1.exp);
            Assert.False(zone1.isExploring);
            // The returned dino's discoverId is cleared to -1.
            Assert.Equal(-1, DatabaseManager.getRuntime().tribeInfo.dinos.Find(d => d.id == 2).discoverId);
            // The zone has its level's exp: it levels up instead of exploring.
            Assert.True(Find(Tower + "Zone1/ExploreButton").GetComponent<UIButton>().isHiding());
            Tap(Tower + "Zone1/LevelUpButton");
            Host.Frames(5);
            Assert.Equal("TribalAction/upDiscoveryLv {\"discoverId\":1}", Assert.Single(Calls(server, "TribalAction/upDiscoveryLv")));
            Assert.Equal("LV2", Text(Tower + "Zone1/Level"));
            // Once levelled up, zone 1 can be explored again.
            Assert.False(Find(Tower + "Zone1/ExploreButton").GetComponent<UIButton>().isHiding());
        }

        [Fact]
        public void ARunningExplorationIsFinishedForSoulGems()
        {
            OpenTheWatchtowerWithTwoDinosOut();
            Tap(Tower + "Zone2/SpeedUpButton");
            Host.Frames(3);
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Host.Frames(5);
            // 119 minutes are left in zone 2's two hours. The expected price comes from the game's
            // own rate for that time.
            int cost = DatabaseManager.speedUpSoulGemRate(TimeSpan.FromMinutes(119));
            Assert.StartsWith("TribalAction/speedUpDiscover {\"discoverId\":2,\"dinoId\":1,\"soulGem\":", Assert.Single(Calls(server, "TribalAction/speedUpDiscover")));
            // The default 50 soul gems less that price.
            Assert.Equal(50 - cost, DatabaseManager.getRuntime().tribeInfo.soulGem);
            TakeTheRewards();
            Assert.False(DatabaseManager.getRuntime().tribeInfo.discovery[1].isExploring);
        }

        /// <summary>
        /// Path prefix of the house of chiefs dialog.
        /// </summary>
        const string Hoc = "WindowManager/MenuDialogs/HouseOfChiefsDialog/";

        /// <summary>The names on the rows of the house of chiefs' list, top row first.</summary>
        static string[] HocRows() => UnityEngine.Object.FindObjectsOfType<HouseOfChiefsScrollDisplay>()
            .Where(d => d.transform.localPosition.z < 1 && !d.isHiding()).OrderByDescending(d => d.transform.position.y)
            .Select(d => d.nameText.text).ToArray();

        [Fact]
        public void TheHouseOfChiefsShowsTheBoostsLeftAndThePassTime()
        {
            // The chiefs' house is built (its construction step is done); the pass has three and a half days left.
            server = Play.StartGame(Play.Replies(
                ("TaskAction/readTasks", "{\"isSuccess\":true,\"now\":{{now}},\"data\":{\"tasks\":[{\"id\":301,\"groupId\":513,\"count\":1,\"finished\":true}]}}"),
                TribeWith("\"dinoLimit\": 10,", "\"dinoLimit\": 10, \"hocMemberInfo\": {\"assistanceNum\": 2, \"endTime\": {{now+302400000}}},")));
            Tap("HouseOfChiefs(Clone)");
            Host.Frames(3);
            HouseOfChiefsDialog dialog = Find(Hoc.TrimEnd('/')).GetComponent<HouseOfChiefsDialog>();
            Assert.False(dialog.isHiding());
            // Two of the five daily boosts are used.
            Assert.Equal("3/5", Text(Hoc + "AssistNum"));
            // The three and a half days left show as "3 " followed by the rest of the time.
            Assert.StartsWith("3 ", Text(Hoc + "QualificationTime"));
            Assert.Same(dialog.focusTabSprite, dialog.btnAssistTagBGRender.sprite);
            // The boost targets of the tribe data in its order; the last boost of all shows first.
            Assert.Equal(new[] { "Grok", "Flintmaw" }, HocRows());
            Assert.Equal("Grok", Text(Hoc + "GlobalAssist/Name01"));

            // The boosts are given back at the day's reset.
            PassTime(86400);
            // After a day has passed, refreshing shows the boosts given back.
            Tap(Hoc + "RefreshTab");
            Host.Frames(3);
            Assert.Equal("5/5", Text(Hoc + "AssistNum"));

            Tap(Hoc + "LogTab");
            Host.Frames(3);
            Assert.Same(dialog.focusTabSprite, dialog.btnLogTagBGRender.sprite);
            // The log tab lists only Grok.
            Assert.Equal(new[] { "Grok" }, HocRows());
            Tap(Hoc + "ButtonCancel");
            Host.Frames(3);
            Assert.True(dialog.isHiding());
            // The menu opens it too.
            Play.Tap(UnityEngine.Object.FindObjectOfType<MenuNaviBar>().menuBtn.gameObject);
            Tap("WindowManager/MenuDialogs/MainMenuDialog/HocButton");
            Host.Frames(3);
            Assert.False(dialog.isHiding());
        }

        [Fact]
        public void AFriendsBackpackerIsWelcomedAtTheBackDoor()
        {
            // A friend asked for company on a lost-dog event (type 2).
            server = Play.StartGame(Play.Replies(TribeWith("\"mails\": [", "\"mails\": [{\"id\": 12, \"type\": 4, \"senderId\": 2001, \"senderName\": \"Grok\", \"message\": \"2\", \"createTime\": {{now-60000}}},")));
            SLGpeopleManager people = Find("Managers").GetComponent<SLGpeopleManager>();
            Villager backpacker = people.getBackpacker();
            Assert.NotNull(backpacker);
            // The backpacker is spawned at start and runs the backpacker AI.
            Assert.IsType<AIbackpacker>(backpacker.slgPeople.aiCtrl.getCurrentAI());
            Host.Wait(5);
            // After five seconds, it stands at the back door's first anchor, within one decimal
            // place.
            Assert.Equal(Find("Backdoor(Clone)/Anchor0").transform.position.x, backpacker.transform.position.x, 1);

            // Welcoming it is immediate: the backpacker is gone from the manager, 5 friendly
            // points are added and mail 12 is removed.
            Tap("Backdoor(Clone)");
            Assert.Null(people.getBackpacker());
            Assert.Equal(5, DatabaseManager.getRuntime().tribeInfo.friendlyPoint);
            Assert.False(DatabaseManager.getRuntime().mailbox.mails.ContainsKey(12));
            // The welcomed one walks off into the village.
            Host.Wait(3);
            // Three seconds later, it is more than one unit left of the anchor.
            Assert.True(backpacker.transform.position.x < Find("Backdoor(Clone)/Anchor0").transform.position.x - 1);
        }

        [Fact]
        public void TheGhostFiresOfARaidOnTheVillageAreHarvestedByATap()
        {
            // Raid 701 on the tribe (a defence report mail) left a big fire and two small ones.
            string logs = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "PvpAction", "readPvpLog.json"));
            server = Play.StartGame(Play.Replies(
                TribeWith("\"mails\": [", "\"mails\": [{\"id\": 13, \"type\": 3, \"senderId\": 2002, \"senderName\": \"Ashfang\", \"message\": \"701\", \"createTime\": {{now-60000}}},"),
                ("PvpAction/readPvpLog", logs.Replace("\"ghostFires\": [], \"replay\": true", "\"ghostFires\": [-6, -7, -9], \"replay\": true"))));
            // Only five frames are needed: the fires are placed as the village loads.
            Host.Frames(5);
            Assert.NotNull(Find("BigGhostfire(Clone)"));
            // The raid reached the empty space at slot 2: it burns.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<SLGfireAndDirt>(), f => f.name.StartsWith("VillageFire"));
            TribalInfoObject tribe = DatabaseManager.getRuntime().tribeInfo;
            int exp = tribe.tribalExp;

            // One tap collects both small fires with a single call, so 2 x 10 = 20 experience.
            Tap("Ghostfire(Clone)");
            Assert.Single(Calls(server, "TribalAction/receiveGhostFires"));
            // Each small fire gives ten tribal experience.
            Assert.Equal(exp + 20, tribe.tribalExp);
            Host.Wait(2);
            // Two seconds later, both the small fires and the big one are gone.
            Assert.Null(Find("Ghostfire(Clone)"));
            Assert.Null(Find("BigGhostfire(Clone)"));
        }
    }
}
