using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so each test's server
    /// is stopped even when an assertion throws.
    /// </summary>
    public class ProgressTests : IDisposable
    {
        /// <summary>
        /// Set by each test's start call and null until then, which is why Dispose uses the
        /// null-conditional operator.
        /// </summary>
        GameServer server;

        public void Dispose() => server?.Dispose();

        /// <summary>
        /// GameObject.Find returns only active objects, so a path to a hidden or destroyed object
        /// yields null here.
        /// </summary>
        static GameObject Find(string path) => GameObject.Find(path);

        /// <summary>
        /// Paths are slash-separated object names from a root down, so a renamed or re-parented
        /// object breaks every path through it.
        /// </summary>
        static void Tap(string path) => PlayerHost.Player.Tap(path);

        /// <summary>
        /// Copies the log under a lock on the log itself, so a call the server records meanwhile
        /// cannot disturb the filtering, and the array is a snapshot. The trailing space makes the
        /// match exact: "GachaAction/draw {\"drawId\":2,\"count\":1}" matches "GachaAction/draw",
        /// but an API whose name only begins with that text would not.
        /// </summary>
        static string[] Calls(GameServer s, string api) { lock (s.Calls) return s.Calls.Where(c => c.StartsWith(api + " ")).ToArray(); }

        [Fact]
        public void AMissionIsFinishedByATowerUpgradeInTheVillageAndItsRewardIsClaimed()
        {
            // Default replies: the stock world data and task list.
            server = Play.StartGame();
            DatabaseManager dbm = DatabaseManager.getRuntime();
            MissionCenter missions = dbm.missionCenter;
            // Starting the game reads the task list exactly once; the reward claim below reads it
            // a second time.
            Assert.Single(Calls(server, "TaskAction/readTasks"));
            // The guide leads with the lowest recommended order: the daily harvest, then the tower.
            Assert.Equal(201, missions.getCurrentGuideMission().taskID);
            Assert.NotNull(SLGgameManager.getRuntime().missionTutorialTutor.missionFSM);
            // The same object is later checked for finished and passed to completeMission, so the
            // test watches the instance the mission center holds.
            MissionDynamicInfoObject tower = missions.missions.Find(m => m.taskID == 101);
            Assert.False(tower.finished);
            Assert.False(missions.isAnythingFinished());
            // Nothing is finished yet, so the mission button carries no badge.
            Assert.False(UnityEngine.Object.FindObjectOfType<MenuNaviBar>().missionNotification.enabled);

            Tap("arrowTower_001(Clone)/SLGTower(Clone)");
            Tap("WindowManager/HouseDialogs/TowerEditDialog/ButtonUpgrade");
            // Five frames let the upgrade's result reach the tower mission.
            Host.Frames(5);
            Assert.True(tower.finished);
            Assert.True(missions.isAnythingFinished());
            // Back in the village, the menu bar's mission button wears the badge.
            Tap("WindowManager/HouseDialogs/TowerEditDialog/ButtonCancel");
            Host.Frames(5);
            Assert.True(UnityEngine.Object.FindObjectOfType<MenuNaviBar>().missionNotification.enabled);

            // Coins before the claim; the reward is expected to add 100.
            int coin = dbm.tribeInfo.coin;
            Play.Flow claim = Play.Start(missions.completeMission(tower));
            // Steps frames until the claim flow reports done, giving up after 300 frames so that a
            // stuck claim fails the assertion below instead of hanging the run.
            for (int i = 0; i < 300 && !claim.done; i++) Host.Frame();
            Assert.True(claim.done);
            // The claim sends exactly one gift request, and it names task 101.
            Assert.Contains("\"taskId\":101", Assert.Single(Calls(server, "TaskAction/receiveTaskGift")));
            Assert.Equal(2, Calls(server, "TaskAction/readTasks").Length);
            Assert.Equal(coin + 100, dbm.tribeInfo.coin);
        }
        /// <summary>
        /// Prefix of every path inside the time-limited mission dialog; TrimEnd('/') turns it into
        /// the dialog's own path.
        /// </summary>
        const string Limited = "WindowManager/MenuDialogs/TimeLimitedMissionDialog/";

        /// <summary>
        /// Hidden tabs are left out, so only the tabs the player sees are counted and ordered.
        /// </summary>
        static TimeLimitedMissionTabDisplay[] Tabs() =>
            Find(Limited + "TabField/Content").GetComponentsInChildren<TimeLimitedMissionTabDisplay>().Where(t => !t.isHiding()).ToArray();

        /// <summary>The function buttons of the rows shown.</summary>
        static GameObject[] RowButtons() =>
            Find(Limited + "MissionField/Content").GetComponentsInChildren<TimeLimitedMissionDisplay>().Where(r => !r.isHiding())
                .Select(r => r.transform.Find("NormalType/FunctionButton").gameObject).ToArray();

        [Fact]
        public void TheMissionButtonOpensTheTimeLimitedMissionsWhereARewardIsClaimedAnExpiredTabDroppedAndAMissionJumpedTo()
        {
            // Besides the world's week-long tower event, a harvest event that ends in a few seconds; its harvest mission is done.
            string world = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies/StaticAction/readStaticData.json"));
            // The String.Replace anchors must match the reply file's text exactly; otherwise
            // Replace returns the text unchanged without error and the extra event never appears.
            // In the task reply, task 201 (the harvest event's only task) is finished with count 3
            // while the tower task 101 is open.
            server = Play.StartGame(Play.Replies(
                ("StaticAction/readStaticData", world.Replace("\"limitedTimeTasks\": [", "\"limitedTimeTasks\": [{\"id\": 2, \"title\": \"收成日\", \"startTime\": {{now-1000}}, \"endTime\": {{now+6000}}, \"tasks\": [201]}, ")),
                ("TaskAction/readTasks", "{\"isSuccess\":true,\"now\":{{now}},\"data\":{\"tasks\":[{\"id\":101,\"groupId\":2,\"count\":0,\"finished\":false},{\"id\":201,\"groupId\":410,\"count\":3,\"finished\":true}]}}")));
            // The mission button opens the time-limited mission dialog directly.
            Play.Tap(UnityEngine.Object.FindObjectOfType<MenuNaviBar>().missionBtn.gameObject);
            Host.Frames(5);
            // Ordering by y descending reads the tabs top to bottom: the harvest event's tab sits
            // above the week-long tower event's.
            Assert.Equal(new[] { "收成日", "築塔週" }, Tabs().OrderByDescending(t => t.transform.position.y).Select(t => t.title.text));
            int coin = DatabaseManager.getRuntime().tribeInfo.coin;
            // The shown tab has a single row, task 201. Being finished, its button claims the
            // gift, worth 50 coins.
            Play.Tap(Assert.Single(RowButtons()));
            Host.Frames(20);
            Assert.Contains("\"taskId\":201", Assert.Single(Calls(server, "TaskAction/receiveTaskGift")));
            Assert.Equal(coin + 50, DatabaseManager.getRuntime().tribeInfo.coin);

            // The harvest event runs out while it is shown: once told, its tab goes.
            for (int i = 0; i < 500 && GameObject.Find("ConfirmDialog(Clone)") == null; i++) { Host.Frame(); System.Threading.Thread.Sleep(20); }
            // The loop above sleeps 20 ms per frame for at most 500 frames, giving about 10 s of
            // real time for the event's end to pass and its notice to appear. Tapping OK then
            // dismisses the notice.
            Tap("ConfirmDialog(Clone)/OkButton");
            Host.Frames(5);
            // Once the notice is confirmed, only the tower event's tab is left.
            Assert.Equal("築塔週", Assert.Single(Tabs()).title.text);

            // The tower mission is not done: its button leaves the menu for the village.
            Play.Tap(Assert.Single(RowButtons()));
            Host.Frames(5);
            // The unfinished mission's button hides the dialog and leaves no window showing, so
            // the village is in view.
            Assert.True(Find(Limited.TrimEnd('/')).GetComponent<UIDialog>().isHiding());
            Assert.False(WindowManager.getRuntime().isShowing());
        }

        [Fact]
        public void TheCombatModesShowTheRankedChestProgressAndItsChestTheRewardTable()
        {
            server = Play.StartGame();
            // The combat button opens the combat mode selection dialog.
            Play.Tap(UnityEngine.Object.FindObjectOfType<CombatNaviBar>().combatBtn.gameObject);
            Host.Frames(3);
            const string Modes = "WindowManager/PvPDialogs/CombatModeSelectDialog/";
            // Five ranked battles on a table whose last chest is at ten.
            Assert.Equal("4/10", Shown(Find(Modes + "RankRewardProgressDisplay(Clone)/Situation").transform));
            RankRewardInfoDisplay table = Find(Modes + "RankRewardInfoDisplay(Clone)").GetComponent<RankRewardInfoDisplay>();
            // The reward table is created along with the dialog but stays hidden until the chest
            // is tapped.
            Assert.True(table.isHiding());

            Tap(Modes + "RankRewardProgressDisplay(Clone)/Chest");
            Assert.False(table.isHiding());
            // One row per chest range, six in all, the last one at the final chest's count of 10.
            Assert.Equal(new[] { "1-2", "3", "4-5", "6", "7-9", "10" }, table.rewardChestInfoDisplays.Select(r => Shown(r.countLabel.transform)));
            // The last row's two chest fields hold 2 and 3.
            Assert.Equal((2, 3), (table.rewardChestInfoDisplays[5].chest1, table.rewardChestInfoDisplays[5].chest2));
            Tap(Modes + "RankRewardInfoDisplay(Clone)/ButtonCancel");
            Assert.True(table.isHiding());
        }

            /// <summary>
            /// Prefix of the ranking dialog's paths; RankingRows reads the rows under its scroll
            /// content.
            /// </summary>
            const string Ranking = "WindowManager/MenuDialogs/RankingDialog/";

        /// <summary>The names on the ranking rows shown, top to bottom.</summary>
        static string[] RankingRows() =>
            Find(Ranking + "ScrollField/Content").GetComponentsInChildren<RankingDisplay>()
                .OrderByDescending(r => r.transform.position.y).Select(r => Shown(r.transform.Find("Name"))).ToArray();

        /// <summary>An object's text as shown, without its markup.</summary>
        static string Shown(Transform t) => System.Text.RegularExpressions.Regex.Replace(t.GetComponent<TextMesh>().text, "<[^>]*>", "");

        [Fact]
        public void TheRankingOpensOnTheWorldLeaderboardAndItsTabReadsTheCountrys()
        {
            server = Play.StartGame();
            // Opens the ranking dialog through the window manager rather than by a tap.
            WindowManager.getRuntime().open("menuDialogs", MenuDialogs.MenuDialogEntry.ranking);
            Host.Frames(10);
            // Opening sends exactly one leaderboard request, with rankingType 1, the world board.
            Assert.Contains("{\"rankingType\":1}", Assert.Single(Calls(server, "RankAction/readLeaderboard")));
            UIDialog dialog = Find("WindowManager/MenuDialogs/RankingDialog").GetComponent<UIDialog>();
            Assert.False(dialog.isHiding());
            // The rows are ordered by height, so the names read top to bottom.
            Assert.Equal(new[] { "Thornclaw", "Ashpaw" }, RankingRows());
            RankingDisplay first = Find(Ranking + "ScrollField/Content").GetComponentsInChildren<RankingDisplay>().OrderByDescending(r => r.transform.position.y).First();
            // The top row's standing, level, guild name and first score as shown, with markup
            // removed.
            Assert.Equal(("1", "9", "[RK]", "1520"), (Shown(first.transform.Find("Standings")), Shown(first.transform.Find("Level")), Shown(first.transform.Find("GuildName")), Shown(first.transform.Find("Score1"))));

            Tap(Ranking + "CountryTab");
            Host.Frames(10);
            // The country tab's request is the second leaderboard call, with rankingType 2; its
            // two entries land in countryRankingList.
            Assert.Contains("{\"rankingType\":2}", Calls(server, "RankAction/readLeaderboard")[1]);
            Assert.Equal(2, DatabaseManager.getRuntime().countryRankingList.Count);

            Tap(Ranking + "ButtonCancel");
            Host.Frames(3);
            Assert.True(dialog.isHiding());
        }

        [Fact]
        public void AFailedLeaderboardReadSaysSoInTheLocalesWords()
        {
            // A failed reply with response type 200 and an empty message.
            server = Play.StartGame(Play.Replies(("RankAction/readLeaderboard", "{\"isSuccess\": false, \"responseType\": {\"type\": 200, \"message\": \"\"}}")));
            WindowManager.getRuntime().open("menuDialogs", MenuDialogs.MenuDialogEntry.ranking);
            Host.Frames(10);
            // The error dialog shows the locale's text for this failure rather than the reply's
            // empty message.
            Assert.Equal("資料檢查失敗", Shown(Find("ConfirmDialog(Clone)/Label").transform));
        }
    
        [Fact]
        public void TheEventBarShowsTheDailyGiftWhileItWaitsAndItsIconTakesTheCameraThere()
        {
            server = Play.StartGame();
            Host.Frames(5);
            // With the daily gift waiting at start, the event bar's gift icon is visible.
            UIScreenButton icon = WindowManager.getRuntime().naviBars.eventNaviBar.getDailySoulgemBtn;
            Assert.True(icon.renderer.enabled);
            HouseManager houses = Find("Managers").GetComponent<SLGgameManager>().tribalManager.houseManager;
            // The x position of the chief's house, where the icon should take the camera.
            float target = houses.houseOfChiefs.transform.position.x;
            // The precision argument compares to one decimal place: the camera starts away from
            // the target.
            Assert.NotEqual(target, CameraControl.getRuntime().transform.position.x, 1);

            Play.Tap(icon.gameObject);
            // Three seconds give the camera time to move to the target.
            Host.Wait(3);
            Assert.Equal(target, CameraControl.getRuntime().transform.position.x, 1);

            // Once the gift is collected the icon goes.
            Tap("FortuneSculpture(Clone)");
            Tap("FortuneSculpture(Clone)");
            Host.Frames(10);
            // After the gift is collected, the icon's renderer is off.
            Assert.False(icon.renderer.enabled);
        }
    
        [Fact]
        public void TheChiefsHouseSitePlaysItsCutsceneStepByStepWithTheNextButtonThenClaimsTheStep()
        {
            // A single open task, 301 in group 513, gives the chief's house site a waiting step,
            // so the site is active.
            server = Play.StartGame(Play.Replies(("TaskAction/readTasks",
                "{\"isSuccess\":true,\"now\":{{now}},\"data\":{\"tasks\":[{\"id\":301,\"groupId\":513,\"count\":0,\"finished\":false}]}}")));
            HOCconstruction site = UnityEngine.Object.FindObjectOfType<HOCconstruction>();
            Assert.True(site.isActivating);
            // The event bar offers the waiting step.
            Play.Tap(WindowManager.getRuntime().naviBars.eventNaviBar.hocEventBtn.gameObject);
            Host.Frames(5);
            CutscenePlayer player = UnityEngine.Object.FindObjectOfType<CutscenePlayer>();
            // The event bar's button starts the site's cutscene.
            Assert.True(player.isPlaying);
            // The elder is set at the first spot and walks to the third before the first line.
            Transform elder = player.actors["Elder"].transform;
            // Shortly after the start, the elder is between the first and third anchors, so it is
            // still walking.
            Assert.True(elder.position.x > player.positionAnchors[0].position.x && elder.position.x < player.positionAnchors[2].position.x);
            Host.Wait(4);
            // After four more seconds the walk has ended at the third anchor, to two decimal
            // places.
            Assert.Equal(player.positionAnchors[2].position.x, elder.position.x, 2);
            Transform bubble = player.transform.Find("TalkBubble");
            Assert.Equal("The chiefs will meet here.", Shown(bubble.Find("Text")));
            // The speaking actor's speech bubble holds an icon instance for this line.
            Assert.NotNull(elder.Find("Head/CutsceneSpeechBubble/Icon/happy(Clone)"));
            // No gift is claimed while the cutscene is still playing.
            Assert.Empty(Calls(server, "TaskAction/receiveTaskGift"));

            Play.Tap(bubble.Find("NextButton").gameObject);
            Host.Wait(1);
            Assert.StartsWith("Bring stone, ", Shown(bubble.Find("Text")));
            Play.Tap(bubble.Find("NextButton").gameObject);
            Host.Wait(1);
            // A finished player may already be destroyed, and Unity's == null is true for
            // destroyed objects, so either outcome passes.
            Assert.True(player == null || !player.isPlaying);
            // Reaching the end claims step 301 exactly once.
            Assert.Contains("\"taskId\":301", Assert.Single(Calls(server, "TaskAction/receiveTaskGift")));
        }

        [Fact]
        public void TheDailyMissionsStartAgainWhenTheDailyResetTimePasses()
        {
            server = Play.StartGame(Play.Replies(("TaskAction/readTasks",
                "{\"isSuccess\":true,\"now\":{{now}},\"data\":{\"tasks\":[{\"id\":101,\"groupId\":2,\"count\":0,\"finished\":false},{\"id\":201,\"groupId\":410,\"count\":3,\"finished\":true}]}}")));
            MissionCenter missions = DatabaseManager.getRuntime().missionCenter;
            MissionDynamicInfoObject harvest = missions.missions.Find(m => m.taskID == 201);
            Host.Frames(3);
            // The harvest mission starts finished, so the mission button carries a badge.
            Assert.True(harvest.finished);
            Assert.True(UnityEngine.Object.FindObjectOfType<MenuNaviBar>().missionNotification.enabled);
            // A day later on the server's clock the daily harvest starts again; the tower mission is kept.
            DatabaseManager.timeDiff += DatabaseManager.millisecondsPerDay;
            Host.Frames(3);
            // After the reset the daily mission is unfinished with count 0, the tower mission 101
            // stays listed, and with nothing finished the badge is gone.
            Assert.False(harvest.finished);
            Assert.Equal(0, harvest.count);
            Assert.Contains(missions.missions, m => m.taskID == 101);
            Assert.False(UnityEngine.Object.FindObjectOfType<MenuNaviBar>().missionNotification.enabled);
        }

        /// <summary>A new tribe at the first tutorial stage: empty plots, no villagers, two dinos outside the empty zoo, a summon open; its newcomer a tower's defender.</summary>
        static string NewTribe() => Play.Replies(
            ("StaticAction/readStaticData", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies/StaticAction/readStaticData.json")).Replace("\"professions\": [",
                "\"professions\": [{\"id\": 2, \"classId\": 1, \"houseType\": 2, \"weight\": 1, \"hpMin\": 100, \"hpMax\": 100, \"dpsMin\": 7, \"dpsMax\": 7, \"prodMin\": 10, \"prodMax\": 10, \"luckMin\": 0, \"luckMax\": 0}, ")
                .Replace("\"title\": \"Past summon\", \"resourceType\": 4, \"cost\": 200, \"startTime\": {{now-864000000}}, \"endTime\": {{now-1000}}", "\"title\": \"First summon\", \"resourceType\": 2, \"cost\": 30, \"startTime\": {{now-1000}}, \"endTime\": {{now+864000000}}")),
            ("TaskAction/readTasks", "{\"isSuccess\":true,\"now\":{{now}},\"data\":{\"tasks\":[{\"id\":1001,\"groupId\":1000,\"count\":0,\"finished\":false}]}}"),
            ("PeopleAction/readPeopleCandidate", "{\"isSuccess\":true,\"now\":{{now}},\"data\":{\"people\":{\"id\":9,\"profession\":2,\"maxStamina\":100,\"stamina\":100,\"element\":2},\"avatarID\":1,\"vipSequenceSize\":0}}"),
            ("TribalAction/readTribalInfo", "{\"isSuccess\": true, \"now\": {{now}}, \"data\": { \"tribe\": {\"memberID\": 1001, \"country\": 1, \"tribalLevel\": 1, \"tribalExp\": 0, \"coin\": 500, \"soulGem\": 50, \"wood\": 400, \"stone\": 300, \"photoID_Totem\": 1, \"photoID_Background\": 1, \"dinoLimit\": 10, \"houses\": [{\"id\": 1, \"type\": 6, \"level\": 1, \"positionID\": 0, \"profitType\": 5, \"photoID\": 1}, {\"id\": 2, \"type\": 5, \"level\": 1, \"positionID\": 1, \"livingAreaSize\": 1}, {\"id\": 3, \"type\": 5, \"level\": 1, \"positionID\": 2}, {\"id\": 4, \"type\": 12, \"level\": 1, \"positionID\": -3}, {\"id\": 5, \"type\": 11, \"level\": 1, \"positionID\": -2}, {\"id\": 6, \"type\": 13, \"level\": 1, \"positionID\": -4}, {\"id\": 7, \"type\": 10, \"level\": 1, \"positionID\": -5}, {\"id\": 8, \"type\": 14, \"level\": 1, \"positionID\": -6}], \"people\": [], \"dinos\": [{\"id\": 1, \"staticDataID\": 1, \"nickname\": \"Rex\", \"level\": 1, \"soulLevel\": 1, \"curLevelCap\": 10, \"curSkin\": 1, \"equipDinoIds\": [0, 0, 0]}, {\"id\": 2, \"staticDataID\": 1, \"nickname\": \"Tri\", \"level\": 1, \"soulLevel\": 1, \"curLevelCap\": 10, \"curSkin\": 1, \"equipDinoIds\": [0, 0, 0]}], \"dinoZoos\": [{\"id\": 1, \"positionID\": 1, \"dinoID\": -1}]}, \"mails\": [], \"gifts\": [] }}"));

        /// <summary>
        /// Root path of the tutorial tutor's objects; both its cutscene player and its own talk
        /// bubble lie under it.
        /// </summary>
        const string Tutor = "TutorialTutor(Clone)/";

        /// <summary>
        /// Taps a talk bubble's next button, then waits 1.5 s for the next line or step. The
        /// default is the bubble of the tutor's cutscene player; callers pass the tutor's own
        /// bubble or the cave scene's cutscene bubble instead.
        /// </summary>
        static void NextLine(string bubble = Tutor + "CutscenePlayer(Clone)/TalkBubble/NextButton")
        {
            Tap(bubble);
            Host.Wait(1.5f);
        }

        [Fact]
        public void ANewTribeStepsThroughTheTutorialFromNamingItsChiefToItsFirstStageInTheCave()
        {
            // Kept in a variable because, near the end, the test rewrites one of these replies:
            // Play.Replies' result is also used as the directory of reply files.
            string replies = NewTribe();
            server = Play.StartGame(replies);
            MissionCenter missions = DatabaseManager.getRuntime().missionCenter;
            Host.Wait(2);
            // The open task 1001 puts the tutorial at stage 1001.
            Assert.Equal(1001, missions.getTutorialStage());
            // The naming: a line, the name dialog with a rolled name, a line that greets the chief by it.
            NextLine();
            // The rolled name is read before confirming, so the greeting can be checked against
            // it.
            string name = Shown(Find("InputDialog(Clone)/InputBox/Content").transform);
            Tap("InputDialog(Clone)/YesButton");
            Host.Wait(2);
            Assert.Equal(name, DatabaseManager.getRuntime().userInfo.nameInfo.nameStr);
            Assert.Equal("Welcome, " + name + "!", Shown(Find(Tutor + "CutscenePlayer(Clone)/TalkBubble/Text").transform));
            NextLine();
            Assert.Equal(1002, missions.getTutorialStage());

            // The event button starts the meeting; tapping the empty plot then leads to the arrow tower.
            Host.Wait(3);
            Tap("EventButton");
            Host.Wait(5);
            NextLine();
            NextLine();
            Tap("space_001(Clone)/SLGTower(Clone)");
            Host.Wait(1.5f);
            NextLine(Tutor + "TalkBubble/NextButton");
            // Nothing is built before the arrow tower is chosen.
            Assert.Empty(Calls(server, "TribalAction/startCreateHouse"));
            Tap("WindowManager/HouseDialogs/ChooseBuildingDialog/ChooseArrowTower/Button");
            Host.Wait(2);
            // Choosing the arrow tower sends exactly one build request, with house type 2.
            Assert.Contains("\"type\":2", Assert.Single(Calls(server, "TribalAction/startCreateHouse")));
            NextLine();
            Host.Wait(4);
            Assert.Equal(1003, missions.getTutorialStage());

            // A newcomer rides in; once the tower is built it is dragged in as the first defender.
            Host.Wait(6.5f);
            NextLine();
            // Adds 61000 ms (61 s) to the clock so the tower's build finishes, which sends exactly
            // one finish request.
            DatabaseManager.timeDiff += 61000;
            Host.Frames(5);
            Assert.Single(Calls(server, "TribalAction/finishCreateHouse"));
            GameObject newcomer = Find("Managers").GetComponent<SLGpeopleManager>().newPeople.slgPeople.gameObject;
            // Drags the newcomer horizontally by the distance from its position to the tower's
            // door, with no vertical movement.
            Play.Drag(newcomer, Find("arrowTower_001(Clone)").GetComponent<Tower>().getDoorPosition().x - newcomer.transform.position.x, 0);
            Host.Wait(5);
            // Person 9 is the candidate from the readPeopleCandidate reply; exactly one
            // change-house request sends them to house 2.
            Assert.Contains("\"peopleId\":9,\"houseId\":2", Assert.Single(Calls(server, "PeopleAction/peopleChangeHouse")));
            Assert.Equal(1004, missions.getTutorialStage());

            // The tower's page: its rows change type and back, the defender takes a slot, the dialog closes.
            NextLine();
            Tap("arrowTower_001(Clone)/SLGTower(Clone)");
            Host.Wait(1.5f);
            NextLine(Tutor + "TalkBubble/NextButton");
            const string Page = "WindowManager/HouseDialogs/TowerEditDialog/TowerEditPage/";
            Tap(Page + "ChangeTypeButton");
            Host.Wait(1.5f);
            // While the rows show the other type, the defender row's villager listener is
            // inactive. Seven tutor lines follow before the type is changed back.
            Assert.False(Find(Page + "ScrollField/Content").GetComponentInChildren<PeopleInTowerDisplay>().infoDisplay.simpleVillagerEventListener.gameObject.activeInHierarchy);
            for (int i = 0; i < 7; i++) NextLine(Tutor + "TalkBubble/NextButton");
            Tap(Page + "ChangeTypeButton");
            Host.Wait(1.5f);
            GameObject defender = Find(Page + "ScrollField/Content").GetComponentInChildren<PeopleInTowerDisplay>().infoDisplay.simpleVillagerEventListener.gameObject;
            // Drags the defender by its x and y offsets onto Slot0 of the tower page.
            Play.Drag(defender, Find(Page + "Slot0").transform.position.x - defender.transform.position.x, Find(Page + "Slot0").transform.position.y - defender.transform.position.y);
            Host.Wait(1);
            NextLine(Tutor + "TalkBubble/NextButton");
            NextLine(Tutor + "TalkBubble/NextButton");
            Tap("WindowManager/HouseDialogs/TowerEditDialog/ButtonCancel");
            Host.Wait(2);
            Assert.Equal(1005, missions.getTutorialStage());

            // The defender has made coins: their bubble is tapped and harvested.
            DatabaseManager.timeDiff += 3600000;
            // Adding 3600000 ms (one hour) to the clock lets the defender produce coins, so the
            // harvest bubble shows.
            Host.Wait(3);
            NextLine();
            Tap("arrowTower_001(Clone)/SLGTower(Clone)/HarvestCoinBubble");
            Host.Wait(2);
            // The harvest request names house 2, the same house the newcomer joined.
            Assert.Contains("\"houseId\":2", Assert.Single(Calls(server, "TribalAction/harvestCoin")));
            NextLine();
            Host.Wait(3);
            Assert.Equal(1006, missions.getTutorialStage());

            // The totem's first summon: its draw paid with soul gems, the dialog closed.
            NextLine();
            Tap("Totem(Clone)/SLGTotem(Clone)");
            Host.Wait(3);
            Tap(Tutor + "Blocker");
            Host.Wait(0.5f);
            Tap(Tutor + "Blocker");
            Host.Wait(0.5f);
            // Among the totem's draws, the one whose data id is 2; the draw call below carries
            // drawId 2.
            GachaDisplay draw = Find("WindowManager/HouseDialogs/TotemEditDialog").GetComponentsInChildren<GachaDisplay>().Single(d => d.data.id == 2);
            Play.Tap(draw.summon1Btn.gameObject);
            Host.Wait(1);
            // Paying with soul gems asks for confirmation first.
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Host.Wait(2);
            // The whole recorded call is compared, API name and body.
            Assert.Equal("GachaAction/draw {\"drawId\":2,\"count\":1}", Assert.Single(Calls(server, "GachaAction/draw")));
            Tap("ConfirmDialog(Clone)/OkButton");
            Host.Wait(1);
            Tap("WindowManager/HouseDialogs/TotemEditDialog/ButtonCancel");
            Host.Wait(2);
            NextLine();
            Host.Wait(2);
            Assert.Equal(1007, missions.getTutorialStage());

            // The first dino: the empty zoo lists the free dinos, the one picked stands in the zoo.
            Host.Wait(4);
            NextLine();
            Tap("DinoZoo(Clone)");
            Host.Wait(1);
            const string List = "WindowManager/DinoDialogs/DinoListDialog(Clone)/";
            Tap(List + "ScrollField/ScrollFieldContent/DinoCell(Clone)");
            Host.Frames(3);
            Tap(List + "OKButton");
            Host.Wait(2);
            // The zoo now holds dino 2, the second of the two free dinos in the tribe reply.
            Assert.Equal(2, Find("DinoZoo(Clone)").GetComponent<Zoo>().dino.id);
            Assert.Equal(1008, missions.getTutorialStage());

            // Its levelling: the other dino is its tribute, the level paid, the dialogs closed.
            NextLine();
            Tap("WindowManager/HouseDialogs/ZooEditDialog/LevelingButton");
            Host.Wait(2);
            NextLine();
            const string Leveling = "WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/";
            Tap(Leveling + "TributeDinoArea");
            Host.Wait(1);
            Tap(List + "ScrollField/ScrollFieldContent/DinoCell(Clone)");
            Host.Frames(3);
            Tap(List + "OKButton");
            Host.Wait(1);
            Tap(Leveling + "ConfirmButton");
            // The result plays; the tutor then raises its blocker and points at the exit.
            Host.Wait(5);
            // Five seconds after the confirm, exactly one leveling request was sent.
            Assert.Single(Calls(server, "DinoAction/levelingDino"));
            Tap(Leveling + "ButtonCancel");
            Host.Wait(1);
            NextLine();
            Host.Wait(1);
            Assert.Equal(1009, missions.getTutorialStage());

            // To the first adventure: the combat menu's PvE button leads to the cave.
            Play.Tap(UnityEngine.Object.FindObjectOfType<CombatNaviBar>().combatBtn.gameObject);
            Host.Wait(1);
            Tap("WindowManager/PvPDialogs/CombatModeSelectDialog/PvEBtn");
            Host.Wait(5);
            Assert.Equal("PVE", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // Its first stage: the stage's cutscene, its summary, the dino chosen, the fight confirmed.
            Tap("PvEcaveScene/Map1/1-1-1");
            Host.Wait(1);
            NextLine("PvEcaveScene/CutscenePlayer(Clone)/TalkBubble/NextButton");
            Tap("WindowManager/PvEDialogs/PvEStageSummaryDialog/Attack");
            Host.Wait(1);
            // The stage over, the game starts again in the village, at the progress the server keeps.
            System.IO.File.WriteAllText(System.IO.Path.Combine(replies, "TaskAction/readTasks.json"), "{\"isSuccess\":true,\"now\":{{now}},\"data\":{\"tasks\":[{\"id\":1010,\"groupId\":1000,\"count\":0,\"finished\":false}]}}");
            Tap("WindowManager/PvEDialogs/DinoSelectDialog/OKButton");
            Host.Wait(2);
            // The stage's fight, paused once three houses stand for the auto-combat lesson: two lines at the AI switch.
            Assert.Equal("PVPTest", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            PVPGameManager fight = PVPGameManager.getRuntime();
            // In the tutorial's first fight the close button is not in use.
            Assert.False(fight.closeButtonUse);
            Host.Wait(2);
            // Two seconds into the fight the game is paused, with the blocker up and a pointer on
            // the AI button.
            Assert.True(fight.pause);
            GameObject blocker = Find("CameraPivot/UIAnchors/Center/PVPUIBlocker(Clone)");
            Assert.True(blocker.activeInHierarchy);
            Assert.NotNull(Find("CameraPivot/UIAnchors/BottomLeft/PVPSkillUI/AIButton/PVPPointerStill(Clone)"));
            const string Bubble = "CameraPivot/TalkBubble_Small(Clone)/";
            // The lesson's two lines are compared exactly, one per tap of the next button.
            Assert.Equal("打不過的時候，可以交給自動戰鬥。", Find(Bubble + "Text").GetComponent<TextMeshEx>().text);
            Tap(Bubble + "NextButton");
            Host.Wait(1);
            Assert.Equal("點這個按鈕，恐龍就會自己作戰。", Find(Bubble + "Text").GetComponent<TextMeshEx>().text);
            Tap(Bubble + "NextButton");
            Host.Wait(1);
            // After the second line the fight resumes and the blocker is gone.
            Assert.False(fight.pause);
            Assert.False(blocker.activeInHierarchy);
            // Polls five seconds at a time, at most 40 times (200 s), until the result is shown.
            for (int i = 0; i < 40 && fight.gameStep != PVPGameManager.PVPGameStep.GameOverShow; i++) Host.Wait(5);
            Host.Wait(3);
            // Won; no Retry before the tutorial's stage 1025.
            Assert.True(fight.gameResultInfo.gameResult);
            // The Retry button's collider is disabled, so it cannot be tapped.
            Assert.False(Find("BattleResultDialog/RetryButton").GetComponent<Collider2D>().enabled);
            Tap("BattleResultDialog/OkButton");
            Host.Wait(3);
            // Back in the cave, the tutorial's closing line, then the village.
            Assert.Equal("PVE", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // What the fight put on the camera rig left with it.
            Assert.Null(Find(Bubble + "Text"));
            // The fight's UI under the camera rig is gone once the cave scene is back.
            Assert.Null(Find("CameraPivot/UIAnchors/BottomLeft/PVPSkillUI"));
            // Still at stage 1009: the change comes only after the closing line and the village's
            // new task read.
            Assert.Equal(1009, missions.getTutorialStage());
            NextLine("PvEcaveScene/CutscenePlayer(Clone)/TalkBubble/NextButton");
            Host.Wait(8);
            Assert.Equal("SLG", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(1010, DatabaseManager.getRuntime().missionCenter.getTutorialStage());
        }

        /// <summary>
        /// Sets the newbie protection limit to 0 and adds two rank tiers at 100 and 200, then puts
        /// the given rank into the tribe reply. Rank 150 falls between the two tiers, and 250 is
        /// past 200. Each Replace anchor must match the reply file exactly, or the reply goes out
        /// unchanged.
        /// </summary>
        static GameServer StartWithRank(int rank, bool keepDevice)
        {
            string world = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies/StaticAction/readStaticData.json"));
            string tribe = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies/TribalAction/readTribalInfo.json"));
            return Play.StartGame(keepDevice, Play.Replies(
                ("StaticAction/readStaticData", world.Replace("\"pvpRankNewbieProtectionLVLimit\": 10,", "\"pvpRankNewbieProtectionLVLimit\": 0, \"rankTiers\": [{\"rank\": 100}, {\"rank\": 200}],")),
                ("TribalAction/readTribalInfo", tribe.Replace("\"tribalLevel\": 3,", "\"tribalLevel\": 3, \"rank\": " + rank + ","))));
        }

        /// <summary>
        /// Prefix of the rank level dialog's paths.
        /// </summary>
        const string RankLevel = "RankLevelDialog(Clone)/Anchor/";

        /// <summary>The rank level dialog shows the panel with the tier's name; its confirm button closes it.</summary>
        static void ConfirmRankLevel(string panel, string tier)
        {
            // The expected panel is active, and the tier name label shows the expected tier.
            Assert.True(Find(RankLevel + panel).activeInHierarchy);
            Assert.Equal(tier, Find(RankLevel + "TierName/Text").GetComponent<TextMeshEx>().text);
            Tap(RankLevel + "ConfirmButton");
            Host.Frames(3);
            // GameObject.Find returns null for an inactive or destroyed object, so this passes
            // whether confirming hides the panel or removes it.
            Assert.Null(Find(RankLevel + panel));
        }

        [Fact]
        public void TheRankLevelDialogReportsTheTierAtTheVillagesStartAndALaterRiseOfTier()
        {
            // With rank 150 at the village's start, the dialog shows the LevelUpdate panel with
            // the first tier's name.
            server = StartWithRank(150, false);
            Host.Wait(2);
            ConfirmRankLevel("LevelUpdate", "青銅");

            // Back in the village with more rank points, the rise is reported once.
            server.Dispose();
            // The second start passes keepDevice true with rank 250, and the dialog shows LevelUp
            // with the second tier's name.
            server = StartWithRank(250, true);
            Host.Wait(3);
            ConfirmRankLevel("LevelUp", "白銀");
        }
    }
}
