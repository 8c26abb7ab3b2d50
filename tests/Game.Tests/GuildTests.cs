/*
 * Drives the guild features through taps and typed text: entering the guild scene from the village
 * sign, the hall's member list and its leader actions, the recruit center, the guild leaderboard,
 * guild skills, the altar, joining or founding a guild, and the nation war map, rankings and
 * battles. Tests boot the game, sometimes with replies changed through Play.Replies from the files
 * under replies beside the test binaries. They then check the active scene, the runtime
 * DatabaseManager, UI labels, and the server's recorded calls through Apis, Count and LastCall.
 * The row helpers MemberRows, GuildRows and Column keep rows whose local z is below 1 and sort
 * them by falling local y, so they read the list from top to bottom. StartInTheWar is internal and
 * static, so other test classes in the assembly can call it too.
 */
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// As in the dino tests, xUnit makes a new instance for each test and disposes it, so the
    /// server field belongs to one test.
    /// </summary>
    public class GuildTests : IDisposable
    {
        GameServer server;

        public void Dispose() => server?.Dispose();

        /// <summary>
        /// Splitting at the first space leaves only the api name of each recorded call; the list is
        /// read under a lock on itself.
        /// </summary>
        static string[] Apis(GameServer s) { lock (s.Calls) return s.Calls.Select(c => c.Split(' ')[0]).ToArray(); }

        /// <summary>Boots into the village and taps the guild sign, which reads the guild and loads the guild scene.</summary>
        GameServer EnterGuild(params string[] replies)
        {
            server = Play.StartGame(replies);
            PlayerHost.Player.Tap(UnityEngine.Object.FindObjectOfType<GuildSign>().gameObject);
            Host.Wait(3);
            return server;
        }

        /// <summary>
        /// Unlike the dino tests' helper, this tap runs no frames, so callers add a wait wherever a
        /// reply or a camera move must finish.
        /// </summary>
        static void Tap(string path) => PlayerHost.Player.Tap(path);

        /// <summary>Taps a guild building and waits while the camera glides to it.</summary>
        static void Open(string building) { Tap("GuildBuildings/" + building); Host.Wait(1); }

        const string Hall = "WindowManager/GuildDialogs/GuildHallDialog(Clone)/";

        /// <summary>The names on the member rows in the hall, top row first.</summary>
        static string[] MemberRows() => UnityEngine.Object.FindObjectsOfType<GuildMemberDisplay>()
            .Where(d => d.transform.localPosition.z < 1).OrderByDescending(d => d.transform.localPosition.y)
            .Select(d => d.friendNameLabel.text).ToArray();

        /// <summary>
        /// Counts exact api names, so repeated reads of the same api can be told apart.
        /// </summary>
        int Count(string api) => Apis(server).Count(a => a == api);

        /// <summary>
        /// Last throws when no such call was made, which fails the test; the dino tests' version
        /// returns null instead.
        /// </summary>
        string LastCall(string api) { lock (server.Calls) return server.Calls.Last(c => c.StartsWith(api + " ")); }

        /// <summary>Runs a game coroutine to its end.</summary>
        static void Run(System.Collections.IEnumerator routine)
        {
            Play.Flow flow = Play.Start(routine);
            for (int i = 0; i < 300 && !flow.done; i++) Host.Frame();
            Assert.True(flow.done);
        }

        [Fact]
        public void EnteringTheGuildReadsItsDataShowsTheSceneAndReturnLeavesToTheVillage()
        {
            EnterGuild();
            Assert.Equal("Guild", SceneManager.GetActiveScene().name);
            // Subset takes the larger set first: all five reads must appear among the calls, in
            // any order, with other calls allowed.
            Assert.Subset(Apis(server).ToHashSet(), new[] {
                "BandAction/readBandDetail", "BandAction/readBandSummary", "BandAction/readApplicants",
                "BandAction/readAltarDevoteRecord", "BandAction/readNeverReceiveDevoteGifts" }.ToHashSet());
            DatabaseManager dbm = DatabaseManager.getRuntime();
            Assert.Equal("STC", dbm.guildSummary.initials);
            Assert.Equal(3, dbm.guildDetail.members.Count);
            Assert.NotNull(GameObject.Find("GuildBuildings/GuildHall"));
            // The sign's reads are fresh, so the scene does not read the guild again on entry.
            Assert.Equal(1, Count("BandAction/readBandSummary"));

            PlayerHost.Player.Tap("WindowManager/NaviBars/GuildMenuNaviBar/ReturnButton");
            Host.Wait(3);
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
            // Leaving re-reads the guild whatever the data's age.
            Assert.Equal(2, Count("BandAction/readBandSummary"));
        }

        [Fact]
        public void TheHallListsMembersByTheTabsMeasureAndRefreshReReadsTheGuild()
        {
            EnterGuild();
            Open("GuildHall");
            Assert.False(GameObject.Find("GuildHallDialog(Clone)").GetComponent<GuildHallDialog>().isHiding());
            // The first tab lists the three members in this order.
            Assert.Equal(new[] { "Flintmaw", "Rockfolk", "Ashfern" }, MemberRows());
            Assert.Equal("3/15", GameObject.Find("GuildHallDialog(Clone)").GetComponent<GuildHallDialog>().guildPopulationLabel.text);

            Tap(Hall + "Tab1");
            // Tab1 sorts by another measure, which gives the reverse order for these three.
            Assert.Equal(new[] { "Ashfern", "Rockfolk", "Flintmaw" }, MemberRows());

            // The read count is taken first, so the assert shows that exactly one more read
            // followed the refresh.
            int summaries = Count("BandAction/readBandSummary");
            Tap(Hall + "RefreshButton");
            Host.Wait(1);
            Assert.Equal(summaries + 1, Count("BandAction/readBandSummary"));
        }

        [Fact]
        public void AMemberIsNotAskedToBeAFriendOnceTheFriendListIsFull()
        {
            // SocialTests.FullFriendList supplies a reply that fills the friend list.
            EnterGuild(SocialTests.FullFriendList());
            Open("GuildHall");
            PlayerHost.Player.Tap(UnityEngine.Object.FindObjectsOfType<GuildMemberDisplay>().First(d => d.friendNameLabel.text == "Ashfern").actionBtn.gameObject);
            Tap(Hall + "GuildListAction/AddFriendButton");
            Host.Wait(1);
            Assert.Contains("FriendAction/readFriendList", Apis(server));
            // The friend list is read first, and since it is full no request to add is sent.
            Assert.DoesNotContain("FriendAction/addFriend", Apis(server));
            // The message is compared with the localized string looked up the same way, so the
            // test holds in any language.
            Assert.Equal(DatabaseManager.getRuntime().localeString("dialogs", "mail", "gotFriendLimit"), GameObject.Find("ConfirmDialog(Clone)/Label").GetComponent<TextMeshEx>().text);
        }

        [Fact]
        public void TheLeaderEditsTheBulletinAppointsAnElderAndKicksAMember()
        {
            EnterGuild();
            Open("GuildHall");
            Tap(Hall + "EditBulletinButton");
            Tap(Hall + "BulletinEditDialog/InnerBulletinButton");
            // Bulletin text is typed into a separate input dialog and only sent once the edit is
            // confirmed.
            PlayerHost.Player.Type("InputDialog(Clone)/InputBox", "Hunt at dusk");
            Tap("InputDialog(Clone)/YesButton");
            Tap(Hall + "BulletinEditDialog/BulletinConfirmButton");
            Host.Wait(1);
            Assert.Contains("\"bulletin\":\"Hunt at dusk\"", LastCall("BandAction/upBulletin"));
            Assert.Equal("Hunt at dusk", GameObject.Find(Hall + "TribeBlog/Bulletboard").GetComponent<TextMeshEx>().text);

            // Ashfern (a member) is made an elder from the leader's menu on the row.
            GuildMemberDisplay ashfern = UnityEngine.Object.FindObjectsOfType<GuildMemberDisplay>().First(d => d.friendNameLabel.text == "Ashfern");
            PlayerHost.Player.Tap(ashfern.actionBtn.gameObject);
            Tap(Hall + "GuildListAction/PromoteButton");
            Tap(Hall + "GuildPositionSelectBubble/ElderBtn");
            Tap(Hall + "GuildPositionSelectBubble/ConfirmButton");
            // Promotion needs the bubble's choice, its confirmation, and then a Yes in a question
            // dialog before anything is sent.
            Tap("YesNoDialog(Clone)/YesButton");
            Host.Wait(1);
            Assert.Contains("\"memberId\":1003", LastCall("BandAction/changeClansManType"));
            Assert.Contains("\"type\":3", LastCall("BandAction/changeClansManType"));
            // The local member list is updated with the new type, compared as the int value of
            // GuildIdentity.Elder.
            Assert.Equal((int)GuildIdentity.Elder, DatabaseManager.getRuntime().guildDetail.members.First(m => m.memberId == 1003).type);

            GuildMemberDisplay flintmaw = UnityEngine.Object.FindObjectsOfType<GuildMemberDisplay>().First(d => d.friendNameLabel.text == "Flintmaw");
            PlayerHost.Player.Tap(flintmaw.actionBtn.gameObject);
            Tap(Hall + "GuildListAction/KickButton");
            Tap("YesNoDialog(Clone)/YesButton");
            Host.Wait(1);
            Assert.Contains("\"memberId\":1002", LastCall("BandAction/delClansMan"));
            // The kicked member's row goes, and the other rows keep their order.
            Assert.Equal(new[] { "Rockfolk", "Ashfern" }, MemberRows());
        }

        [Fact]
        public void LeavingTheGuildFromTheHallQuitsItAndReturnsToTheVillage()
        {
            EnterGuild();
            Open("GuildHall");
            Tap(Hall + "LeaveGuildButton");
            Tap("YesNoDialog(Clone)/YesButton");
            Host.Wait(3);
            Assert.Equal(1, Count("BandAction/quitClansMan"));
            // An id of -1 marks that the tribe has no guild.
            Assert.Equal(-1, DatabaseManager.getRuntime().guildSummary.id);
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
        }
    
        [Fact]
        public void AnApplicantIsAcceptedIntoTheGuildFromTheRecruitCenter()
        {
            EnterGuild();
            Open("GuildRecruitCenter");
            // Single also asserts that there is exactly one applicant.
            GuildRecruitDisplay mossback = UnityEngine.Object.FindObjectsOfType<GuildRecruitDisplay>().Single();
            Assert.Equal("Mossback", mossback.nameLabel.text);
            PlayerHost.Player.Tap(mossback.acceptBtn.gameObject);
            Host.Wait(1);
            Assert.Contains("\"memberId\":1010", LastCall("BandAction/agreeClansMan"));
            Assert.Contains("\"agree\":true", LastCall("BandAction/agreeClansMan"));
            // Accepting raises the population from 3 to 4 of 15.
            Assert.Equal("4/15", GameObject.Find("WindowManager/GuildDialogs/GuildRecruitDialog(Clone)/PopulationBar/Label").GetComponent<UILabel>().text);
            // The accepted applicant is removed from the local candidate list.
            Assert.Empty(DatabaseManager.getRuntime().guildCandidates);
        }

        [Fact]
        public void TheLeaderboardListsGuildsByRankAndShowsAGuildsBulletin()
        {
            EnterGuild();
            Tap("WindowManager/NaviBars/CombatNaviBar/RankingButton");
            // The board is read only on refresh; opening it alone sends no read.
            Tap("WindowManager/GuildDialogs/GuildRankDialog(Clone)/RefreshButton");
            Host.Wait(1);
            Assert.Equal(1, Count("BandAction/readBandLeaderboard"));
            // Rows are ordered by falling y, so rows[0] is the top rank.
            GuildRankDisplay[] rows = UnityEngine.Object.FindObjectsOfType<GuildRankDisplay>().OrderByDescending(d => d.transform.localPosition.y).ToArray();
            Assert.Equal("1", rows[0].transform.Find("GuildRanking").GetComponent<UILabel>().text);
            Assert.Equal("THH", rows[0].transform.Find("GuildShortName").GetComponent<TextMeshEx>().text);
            Assert.Equal("12/20", rows[0].transform.Find("GuildPopulation").GetComponent<UILabel>().text);
            Assert.Equal("4", rows[0].transform.Find("GuildTotalLV").GetComponent<UILabel>().text);

            PlayerHost.Player.Tap(rows[0].guildBulletinBtn.gameObject);
            Assert.False(rows[0].rankPageBulletin.isHiding());
            // The bulletin button shows that guild's public bulletin on its row.
            Assert.Equal("Only the swift", rows[0].rankPublicBulletin.text);
        }
    
        [Fact]
        public void GuildSkillsReadTheirGroupTakeCoinsForExpAndTheLeaderRecommendsOne()
        {
            EnterGuild();
            Open("GuildSkill");
            Assert.Contains("\"groupId\":1", LastCall("BandAction/readBandSkillGroup"));
            // Single asserts that only one skill row is on show in the group.
            GuildSkillDisplay pop = UnityEngine.Object.FindObjectsOfType<GuildSkillDisplay>().Single(d => d.transform.localPosition.z < 1);
            Assert.Equal("2", pop.levelLabel.text);
            Assert.Equal("30/400", pop.expLabel.text);
            // The exp bar shows a 30/400 fill with its left end; its right end waits for a full bar.
            Assert.False(pop.progress.isHiding());
            // 30 / 400 = 0.075, the bar's x scale, compared to three decimal places.
            Assert.Equal(0.075f, pop.progress.progress.transform.localScale.x, 3);
            Assert.False(pop.progress.progressLeft.isHiding());
            Assert.True(pop.progress.progressRight.isHiding());

            PlayerHost.Player.Tap(pop.coinBtn.gameObject);
            Host.Wait(1);
            Assert.Contains("\"id\":1,\"resourceType\":1,\"amount\":1000", LastCall("BandAction/addBandSkillExp"));
            // 5000 - 1000 = 4000 coins left.
            Assert.Equal(4000, DatabaseManager.getRuntime().tribeInfo.coin);
            // The 1000 coins added 100 exp here: 30 + 100 = 130.
            Assert.Equal("130/400", pop.expLabel.text);

            int reads = Count("BandAction/readBandSkillGroup");
            PlayerHost.Player.Tap(pop.recommendBtn.gameObject);
            Host.Wait(1);
            Assert.Contains("\"id\":1", LastCall("BandAction/changeBandSkillRecommend"));
            // Recommending a skill is followed by one more read of its group.
            Assert.Equal(reads + 1, Count("BandAction/readBandSkillGroup"));
        }
    
        [Fact]
        public void TheAltarTakesADinoDrawsFromTheCloseBoxAndReceivesTheGifts()
        {
            string tribe = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "TribalAction", "readTribalInfo.json"))
                .Replace("\"dinos\": [", "\"dinos\": [{\"id\": 2001, \"staticDataID\": 101}, ");
            EnterGuild(Play.Replies(("TribalAction/readTribalInfo", tribe),
                ("BandAction/readNeverReceiveDevoteGifts", "{\"isSuccess\": true, \"data\": {\"gifts\": {\"4\": [{\"type\": 1, \"amount\": 700}, {\"type\": 2, \"amount\": 30}]}}}")));
            Open("GuildTemple");
            const string Altar = "WindowManager/GuildDialogs/GuildAltarDialog(Clone)/";
            Assert.Equal("3", GameObject.Find(Altar + "CloseBox/Label").GetComponent<UILabel>().text);
            GuildAltarDevoteDisplay item = UnityEngine.Object.FindObjectsOfType<GuildAltarDevoteDisplay>().Single(d => d.transform.localPosition.z < 1);
            Assert.Equal("5/20", item.guildAmountLabel.text);

            PlayerHost.Player.Tap(item.devoteBtn.gameObject);
            Tap("YesNoDialog(Clone)/YesButton");
            Host.Wait(1);
            Assert.Contains("\"sn\":1,\"dinoId\":2001", LastCall("BandAction/addAltarDevote"));
            DatabaseManager dbm = DatabaseManager.getRuntime();
            Assert.DoesNotContain(dbm.tribeInfo.dinos, d => d.id == 2001);
            // Giving the dino raises the guild's count from 5 to 6 of 20.
            Assert.Equal("6/20", item.guildAmountLabel.text);
            Assert.Equal("3", item.myAmountLabel.text);

            Tap(Altar + "CloseBox/OneLotteryButton");
            Host.Wait(1);
            Assert.Contains("\"num\":1", LastCall("BandAction/createDinoByCloseBox"));
            // The one draw adds dino 3001 of species 102 to the tribe.
            Assert.Contains(dbm.tribeInfo.dinos, d => d.id == 3001 && d.staticDataID == 102);
            // The draw's result dialog must be closed before the altar takes the next tap.
            Tap("ConfirmDialog(Clone)/OkButton");

            int coin = dbm.tribeInfo.coin, soulGem = dbm.tribeInfo.soulGem;
            Tap(Altar + "ReceiveButton");
            Host.Wait(1);
            Assert.Equal(1, Count("BandAction/receiveNeverReceiveDevoteGifts"));
            // The tuples compare both balances in one assert.
            Assert.Equal((coin + 700, soulGem + 30), (dbm.tribeInfo.coin, dbm.tribeInfo.soulGem));
        }
    
        const string Recommand = "WindowManager/MenuDialogs/GuildRecommandDialog/";

        /// <summary>Boots a tribe without a guild and taps the guild sign, which shows the guilds to join.</summary>
        void OpenTheGuildsToJoin()
        {
            string tribe = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "TribalAction", "readTribalInfo.json"))
                .Replace("\"guild\": {\"id\": 7,", "\"noGuild\": {\"id\": 7,");
            server = Play.StartGame(Play.Replies(("TribalAction/readTribalInfo", tribe)));
            PlayerHost.Player.Tap(UnityEngine.Object.FindObjectOfType<GuildSign>().gameObject);
            Host.Wait(2);
        }

        static string[] GuildRows() => UnityEngine.Object.FindObjectsOfType<GuildRecommandDisplay>()
            .Where(d => d.transform.localPosition.z < 1).OrderByDescending(d => d.transform.localPosition.y)
            .Select(d => d.transform.Find("GuildShortName").GetComponent<TextMeshEx>().text).ToArray();

        [Fact]
        public void WithoutAGuildTheSignShowsTheRecommendedGuildsASearchsFindsComeFirstAndJoiningAsks()
        {
            OpenTheGuildsToJoin();
            Assert.Equal(1, Count("BandAction/readBandRecommend"));
            Assert.Equal(new[] { "FRN", "THH" }, GuildRows());
            Tap(Recommand + "SearchButton");
            PlayerHost.Player.Type("InputDialog(Clone)/InputBox", "THH");
            Tap("InputDialog(Clone)/YesButton");
            // Frames let the search reply be shown before the rows are read.
            Host.Frames(5);
            Assert.Contains("{\"shortName\":\"THH\"", LastCall("BandAction/searchBand"));
            // A search's find is listed above the recommended guilds, so THH appears twice.
            Assert.Equal(new[] { "THH", "FRN", "THH" }, GuildRows());
            GuildRecommandDisplay fern = UnityEngine.Object.FindObjectsOfType<GuildRecommandDisplay>().Single(d => d.transform.Find("GuildShortName").GetComponent<TextMeshEx>().text == "FRN");
            PlayerHost.Player.Tap(fern.transform.Find("JoinButton").gameObject);
            Tap("YesNoDialog(Clone)/YesButton");
            Host.Frames(5);
            // FRN is guild 5, the one joined.
            Assert.Contains("\"bandId\":5", LastCall("BandAction/addBand"));
            Assert.NotNull(GameObject.Find("ConfirmDialog(Clone)"));
        }

        [Fact]
        public void AGuildIsFoundedWithFreeNamesPaidInCoinsAndTheSignThenLeadsIntoIt()
        {
            OpenTheGuildsToJoin();
            Tap(Recommand + "CreateButton");
            PlayerHost.Player.Type("InputDialog(Clone)/InputBox", "Stone Circle");
            // A second input dialog follows the first: the name first, then the short name.
            Tap("InputDialog(Clone)/YesButton");
            PlayerHost.Player.Type("InputDialog(Clone)/InputBox", "STC");
            Tap("InputDialog(Clone)/YesButton");
            Host.Wait(1);
            Assert.Contains("{\"name\":\"Stone Circle\"", LastCall("BandAction/checkBandName"));
            // Both names are checked with the server before founding is offered.
            Assert.Contains("{\"shortName\":\"STC\"", LastCall("BandAction/checkShortName"));
            // Yes picks the coin payment, sent as resourceType 1.
            Tap("YesNoCancelDialog(Clone)/YesButton");
            Host.Wait(1);
            Assert.Contains("{\"name\":\"Stone Circle\",\"shortName\":\"STC\",\"resourceType\":1", LastCall("BandAction/createBand"));
            Assert.Equal("STC", DatabaseManager.getRuntime().guildSummary.initials);
            // Founding closes the list of guilds, and the sign then leads into the new guild.
            Assert.True(GameObject.Find("WindowManager/MenuDialogs/GuildRecommandDialog").GetComponent<UIDialog>().isHiding());
            PlayerHost.Player.Tap(UnityEngine.Object.FindObjectOfType<GuildSign>().gameObject);
            Host.Wait(3);
            Assert.Equal("Guild", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void NoMemberIsKickedWhileTheAltarRoundIsBeingAccounted()
        {
            // The round ended a minute ago; its hour of accounting is still running.
            string statics = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "StaticAction", "readStaticData.json"))
                .Replace("\"endTime\": {{now+86400000}}", "\"endTime\": {{now-60000}}");
            EnterGuild(Play.Replies(("StaticAction/readStaticData", statics)));
            Open("GuildHall");
            GuildMemberDisplay flintmaw = UnityEngine.Object.FindObjectsOfType<GuildMemberDisplay>().First(d => d.friendNameLabel.text == "Flintmaw");
            PlayerHost.Player.Tap(flintmaw.actionBtn.gameObject);
            Tap(Hall + "GuildListAction/KickButton");
            // Instead of asking about the kick, a notice explains that the round is being
            // accounted.
            Assert.Equal(DatabaseManager.getRuntime().localeString("dialogs", "altarDevote", "onAccounting"), GameObject.Find("ConfirmDialog(Clone)").GetComponent<ConfirmDialog>().label.text);
            Assert.Null(GameObject.Find("YesNoDialog(Clone)"));
            Assert.Equal(0, Count("BandAction/delClansMan"));
            // Nothing was asked, sent or removed: the guild keeps its three members.
            Assert.Equal(3, DatabaseManager.getRuntime().guildDetail.members.Count);
        }

        /// <summary>Boots into the village while the war is on (the default world's starts tomorrow), follows the event bar's war button to the tower and taps it.</summary>
        void EnterNationWar() => server = StartInTheWar();

        internal static GameServer StartInTheWar()
        {
            string statics = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "StaticAction", "readStaticData.json"))
                .Replace("\"startTime\": {{now+86400000}}, \"endTime\": {{now+172800000}}", "\"startTime\": {{now-3600000}}, \"endTime\": {{now+86400000}}");
            GameServer server = Play.StartGame(Play.Replies(("StaticAction/readStaticData", statics)));
            // The war button is only live while the war is on, as the test before the war shows.
            Tap("nationWarStartBtn");
            // The camera glides along the village to its far end, where the tower stands.
            for (int i = 0; i < 900; i++)
            {
                float x = Camera.main.transform.position.x;
                Host.Frame();
                if (i > 5 && Camera.main.transform.position.x == x) break;
            }
            PlayerHost.Player.Tap(UnityEngine.Object.FindObjectOfType<NationWarTower>().transform.Find("Avatar").gameObject);
            Host.Wait(3);
            return server;
        }

        /// <summary>
        /// Returns an empty string when the renderer has no sprite, so suffix asserts fail rather
        /// than throw.
        /// </summary>
        static string SpriteOf(Transform t) => t.GetComponent<SpriteRenderer>().sprite?.name ?? "";

        [Fact]
        public void TheNationWarMapShowsEachPointsScoresAndOwnersAndTheNationsByStanding()
        {
            EnterNationWar();
            Assert.Equal("NationWar", SceneManager.GetActiveScene().name);
            Assert.Equal(1, Count("NationWarAction/readNationWarStatus"));
            NationWarBattlePoint[] points = UnityEngine.Object.FindObjectsOfType<NationWarBattlePoint>().OrderBy(p => p.id).ToArray();
            // The camera left the village's far end for the map: every point is on the screen.
            Assert.All(points, p => Assert.InRange(Camera.main.WorldToViewportPoint(p.transform.position).x, 0f, 1f));
            // Each point shows three score labels, one for each nation.
            Assert.Equal(new[] { "120", "30", "30" }, points[0].ScoreLabels.Select(l => l.text));
            Assert.EndsWith("Owner0", SpriteOf(points[0].transform.Find("BattlePointOwner/OwnerIcon")));
            // With one owner, the second owner icon stays hidden.
            Assert.True(points[0].transform.Find("BattlePointOwner2").GetComponent<UIIcon>().isHiding());
            // The second point is tied between the second and third nations: both own it.
            Assert.EndsWith("Owner1", SpriteOf(points[1].transform.Find("BattlePointOwner/OwnerIcon")));
            Assert.EndsWith("Owner2", SpriteOf(points[1].transform.Find("BattlePointOwner2/OwnerIcon")));
            Assert.False(points[1].transform.Find("BattlePointOwner2").GetComponent<UIIcon>().isHiding());

            // The situation bar lists the nations by standing: two points first, then the player's nation by score.
            NationWarStituationDisplay[] rows = UnityEngine.Object.FindObjectOfType<NationWarBattleSituationBar>().nationWarRankingDisplayList;
            Assert.Equal(new[] { "1", "2", "3" }, rows.Select(r => r.rankingLabel.text));
            // Only the last part of each sprite name, after the final slash, is compared.
            Assert.Equal(new[] { "Flag2", "Flag0", "Flag1" }, rows.Select(r => SpriteOf(r.nationFlag.transform).Split('/').Last()));
            Assert.Equal(new[] { "2", "1", "1" }, rows.Select(r => r.battlePointLabel.text));
        }

        [Fact]
        public void TheNationWarInfoShowsTheWarsStartAndEnd()
        {
            EnterNationWar();
            PlayerHost.Player.Tap(UnityEngine.Object.FindObjectOfType<NationWarNaviBar>().infoBtn.gameObject);
            Host.Frames(5);
            NationWarStaticInfoObject war = DatabaseManager.getRuntime().nationWarSettings;
            // The text is read from a TextMesh with its tags stripped, as the dino tests do.
            string text = System.Text.RegularExpressions.Regex.Replace(UnityEngine.Object.FindObjectOfType<NationWarInfoDialog>().transform.Find("ScrollField/Content/InfoIndex").GetComponent<TextMesh>().text, "<[^>]*>", "");
            // The times name their weekday in words.
            Assert.Matches(@"^國戰開始：星期[日一二三四五六] \d\d:\d\d", text);
            // Both times are rendered with the same call and the war's millisecond times, so the
            // test does not depend on the machine's time zone.
            Assert.Contains(UILabel.getLocalTimeZone(DatabaseManager.Jan1st1970.AddMilliseconds(war.startTime), true), text);
            Assert.Contains(UILabel.getLocalTimeZone(DatabaseManager.Jan1st1970.AddMilliseconds(war.endTime), true), text);
        }

        const string WarRanking = "WindowManager/NationWarDialogs/NationWarRankingDialog(Clone)/";

        /// <summary>The labels of a column on the rows shown in a page's list, top row first.</summary>
        static string[] Column(string page, string column) => GameObject.Find(WarRanking + page + "/ScrollField/Content").transform.Cast<Transform>()
            .Where(r => r.localPosition.z < 1).OrderByDescending(r => r.localPosition.y)
            .Select(r => r.Find(column).GetComponent<TextMeshEx>()?.text ?? r.Find(column).GetComponent<TextMesh>().text).ToArray();

        [Fact]
        public void ThePlayersNationOpensOnItsRewardsAndTogglesToItsRankingAndBack()
        {
            EnterNationWar();
            // The player's nation (the first) stands second: its row is the second on the bar and earns the bonus of the second place.
            NationWarStituationDisplay own = UnityEngine.Object.FindObjectOfType<NationWarBattleSituationBar>().nationWarRankingDisplayList[1];
            Assert.False(own.bonusHourMark.isHiding());
            PlayerHost.Player.Tap(own.rewardBtn.gameObject);
            NationWarRankingDialog dialog = UnityEngine.Object.FindObjectOfType<NationWarRankingDialog>();
            Assert.False(dialog.transform.Find("SelfRewardPage").GetComponent<UIIcon>().isHiding());
            // The rewards of the second place; the player (third in the nation, 250 points) reaches the first tier.
            Assert.Equal(new[] { "200", "0" }, Column("SelfRewardPage", "RankPoint"));
            RankingRewardDisplay tier = GameObject.Find(WarRanking + "SelfRewardPage/ScrollField/Content").GetComponentsInChildren<RankingRewardDisplay>()
                .OrderByDescending(r => r.transform.localPosition.y).First();
            // The top tier's row uses the RowSelf sprite, marking the tier the player reaches.
            Assert.EndsWith("RowSelf", tier.GetComponent<SpriteRenderer>().sprite.name);

            Tap(WarRanking + "ShowRewardBtn");
            Host.Wait(1);
            // Switching to the ranking page reads the war leaderboard once.
            Assert.Equal(1, Count("NationWarAction/readNationWarLeaderboard"));
            Assert.False(dialog.transform.Find("SelfRankingPage").GetComponent<UIIcon>().isHiding());
            Assert.Equal(new[] { "Ashpaw", "Reedhorn" }, Column("SelfRankingPage", "Name"));
            // The player's own row shows third place.
            Assert.Equal("3", dialog.transform.Find("PlayerRankingDisplay/Standings").GetComponent<TextMesh>().text);

            Tap(WarRanking + "ButtonBack");
            Assert.False(dialog.transform.Find("SelfRewardPage").GetComponent<UIIcon>().isHiding());
            // The first Back returns to the rewards page and the second closes the dialog, after
            // which no window is showing.
            Tap(WarRanking + "ButtonBack");
            Assert.True(dialog.isHiding());
            Assert.False(WindowManager.getRuntime().isShowing());
        }

        [Fact]
        public void AnotherNationsRankingShowsTheRewardsOfItsPlaceAndItsPlayersWithoutThePlayersRow()
        {
            EnterNationWar();
            // The second nation stands third: the last row of the bar.
            PlayerHost.Player.Tap(UnityEngine.Object.FindObjectOfType<NationWarBattleSituationBar>().nationWarRankingDisplayList[2].rewardBtn.gameObject);
            NationWarRankingDialog dialog = UnityEngine.Object.FindObjectOfType<NationWarRankingDialog>();
            Assert.False(dialog.transform.Find("OtherRewardPage").GetComponent<UIIcon>().isHiding());
            Assert.Equal(new[] { "100" }, Column("OtherRewardPage", "RankPoint"));
            // For another nation the player's own ranking row stays hidden.
            Assert.True(dialog.transform.Find("PlayerRankingDisplay").GetComponent<UIIcon>().isHiding());

            Tap(WarRanking + "ShowRewardBtn");
            Host.Wait(1);
            Assert.Equal(new[] { "Thornclaw" }, Column("OtherRankingPage", "Name"));
            Assert.True(dialog.transform.Find("PlayerRankingDisplay").GetComponent<UIIcon>().isHiding());
        }

        [Fact]
        public void ABattlePointsOpponentIsChosenFoughtAndTheWarMapIsReadAgain()
        {
            EnterNationWar();
            Play.Tap(UnityEngine.Object.FindObjectsOfType<NationWarBattlePoint>().Single(p => p.id == 2).gameObject);
            Host.Wait(1);
            // The first read names no opponents yet: every id is -1.
            Assert.Contains("{\"battlePointId\":2,\"opponentIds\":[-1,-1,-1]", LastCall("NationWarAction/readNationWarOpponents"));
            UIButton[] rows = UnityEngine.Object.FindObjectOfType<NationWarOpponentDialog>().opponentBtns;
            Assert.Equal(new[] { "Ironjaw", "Duskhorn" }, rows.Take(2).Select(r => r.transform.Find("Name").GetComponent<TextMeshEx>().text));
            // With two opponents, the third button is hidden.
            Assert.True(rows[2].isHiding());

            // The opponent screen shows the one chosen, with no other to change to; back reads the point's opponents again.
            Play.Tap(rows[1].gameObject);
            Host.Wait(1);
            PvPOpponentSelectDialog dialog = UnityEngine.Object.FindObjectOfType<PvPOpponentSelectDialog>();
            Assert.False(dialog.isHiding());
            Assert.Equal("Duskhorn", dialog.enemyInfo.transform.Find("PlayerName").GetComponent<TextMeshEx>().text);
            // Refreshing is locked, so no other opponent can be chosen.
            Assert.Equal("LOCKED", dialog.refreshBtn.transform.Find("Coin").GetComponent<TextMesh>().text);
            Play.Tap(dialog.exitBtn.gameObject);
            Host.Wait(1);
            // Back sends the ids of the opponents now shown, and the point's opponents are read
            // again.
            Assert.Contains("\"opponentIds\":[3001,3002,-1]", LastCall("NationWarAction/readNationWarOpponents"));
            Play.Tap(rows[0].gameObject);
            Host.Wait(1);
            Play.Tap(dialog.attackBtn.gameObject);
            Host.Wait(3);
            Assert.Equal("PVPTest", SceneManager.GetActiveScene().name);
            Assert.Equal(PvpModeSet.nationWar, DatabaseManager.getRuntime().pvpSetInfoObject.pvpMode);
            // No villager stamina is spent, so the cost list is empty.
            Assert.Contains("{\"dinoId\":1,\"peopleStaminaCost\":[]", LastCall("PvpAction/startPvp"));

            // The wait outlasts the whole match, so it ends on its own and its result dialog
            // shows.
            Host.Wait(PVPGameManager.getRuntime().maxPlayGameTime + 4);
            PlayerHost.Player.Tap("BattleResultDialog/OkButton");
            Host.Wait(3);
            Assert.Equal("NationWar", SceneManager.GetActiveScene().name);
            // Returning reads the war status a second time, and the combat result is cleared.
            Assert.Equal(2, Count("NationWarAction/readNationWarStatus"));
            Assert.Null(DatabaseManager.getRuntime().combatResult);
        }

        [Fact]
        public void ReturnLeavesTheWarForTheVillageAndNeitherScenesBarsStayOnTheOthersScreen()
        {
            EnterNationWar();
            // The village's menu bar sat where the war puts its return button (the screen's anchors outlive a scene).
            Assert.Null(UnityEngine.Object.FindObjectOfType<MenuNaviBar>());
            PlayerHost.Player.Tap(UnityEngine.Object.FindObjectOfType<NationWarNaviBar>().returnBtn.gameObject);
            Host.Wait(3);
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
            Assert.Null(UnityEngine.Object.FindObjectOfType<NationWarTimeNaviBar>());
            // Back in the village, neither the war's time bar nor its return button remains.
            Assert.Null(GameObject.Find("CameraPivot/UIAnchors/BottomRight/ReturnButton"));
        }

        [Fact]
        public void BeforeTheWarTheVillageHasNoWarButtonAndTheMapCountsDownToTheStart()
        {
            server = Play.StartGame();
            // Before the war the village's war button takes no touches, since its collider is off.
            Assert.False(GameObject.Find("nationWarStartBtn").GetComponent<Collider2D>().enabled);
            PlayerHost.Player.Tap(UnityEngine.Object.FindObjectOfType<NationWarTower>().transform.Find("Avatar").gameObject);
            Host.Wait(3);
            Assert.Equal("NationWar", SceneManager.GetActiveScene().name);
            NationWarTimeNaviBar bar = UnityEngine.Object.FindObjectOfType<NationWarTimeNaviBar>();
            Assert.Equal(DatabaseManager.getRuntime().localeString("dialogs", "nationWar", "timeToStart"), bar.transform.Find("Title").GetComponent<TextMeshEx>().text);
            // The war starts a day after boot, so the countdown shows just under 24 hours.
            Assert.StartsWith("23:59:", bar.transform.Find("Time").GetComponent<TextMesh>().text);
            // Before the war a battle point takes no attack.
            Play.Tap(UnityEngine.Object.FindObjectsOfType<NationWarBattlePoint>().First().gameObject);
            Host.Wait(1);
            // Tapping a point sends no opponent read and opens no opponent dialog.
            Assert.Equal(0, Count("NationWarAction/readNationWarOpponents"));
            Assert.Null(UnityEngine.Object.FindObjectOfType<NationWarOpponentDialog>());
        }
    }
}
