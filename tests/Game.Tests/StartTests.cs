using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests : IDisposable
    {
        GameServer server;

        public void Dispose() => server?.Dispose();

        static string[] Apis(GameServer s) { lock (s.Calls) return s.Calls.Select(c => c.Split(' ')[0]).ToArray(); }

        [Fact]
        public void TheBootMakesItsCallsLogsInAndLoadsTheVillage()
        {
            server = Play.StartGame();
            // The boot makes exactly these calls, in this order, before the village scene is
            // active.
            Assert.Equal(new[] {
                "MemberAction/versionCheck", "MemberAction/readGameServerInfo", "MemberAction/devRegister",
                "MemberAction/login", "StaticAction/readStaticData", "TribalAction/readTribalInfo", "TaskAction/readTasks" }, Apis(server));
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
            Assert.Contains("Managers", PlayerHost.Player.Screen());
            DatabaseManager dbm = DatabaseManager.getRuntime();
            Assert.Equal(1001, dbm.id);
            Assert.Equal("Rockfolk", dbm.userInfo.name);
            Assert.Equal(5000, dbm.tribeInfo.coin);

            // The member id is kept on the device: the next start checks it instead of registering.
            server.Dispose();
            // keepDevice keeps the stored member id, so the second start checks it instead of
            // registering again.
            server = Play.StartGame(keepDevice: true);
            Assert.Contains("MemberAction/checkMemberId", Apis(server));
            Assert.DoesNotContain("MemberAction/devRegister", Apis(server));
        }

        [Fact]
        public void AFailedCallShowsTheServersMessageAndATapClosesIt()
        {
            string replies = Play.Replies(("CashflowAction/soulGemToCoin",
                "{\"isSuccess\": false, \"responseType\": {\"type\": 201, \"message\": \"Not enough soul gems\"}}"));
            server = Play.StartGame(replies);
            bool? bought = null;
            DatabaseManager dbm = DatabaseManager.getRuntime();
            dbm.StartCoroutine(dbm.buyCashItem("7", ok => bought = ok));
            Host.Frames(5);
            GameObject dialog = GameObject.Find("ConfirmDialog(Clone)");
            Assert.Contains("Not enough soul gems", dialog.GetComponent<ConfirmDialog>().label.text);
            // The callback stays unset while the error dialog is open; closing it hands false to
            // the caller.
            Assert.Null(bought);

            PlayerHost.Player.Tap("ConfirmDialog(Clone)/OkButton");
            Assert.True(dialog.GetComponent<ConfirmDialog>().isHiding());
            Assert.False(bought);
        }

        [Fact]
        public void CommandsRunOneAtATimeLowestPriorityFirstOldestFirst()
        {
            server = Play.StartGame();
            DatabaseManager dbm = DatabaseManager.getRuntime();
            // Calls made during boot are counted here and skipped later.
            int before = Apis(server).Length;
            dbm.commandQueue.push(new DBCsendErrorLog(dbm, "first"));
            dbm.commandQueue.push(new DBCversionCheck(dbm, "1.0.0"));
            dbm.commandQueue.push(new DBCreadTribalInfo(dbm));
            dbm.commandQueue.push(new DBCsendErrorLog(dbm, "second"));
            int mostAtOnce = 0;
            for (int i = 0; i < 30; i++)
            {
                Host.Frame();
                mostAtOnce = Math.Max(mostAtOnce, dbm.commandQueue.countExecutingCommand());
            }
            // Across 30 frames at most one command runs at a time.
            Assert.Equal(1, mostAtOnce);
            string[] calls;
            lock (server.Calls) calls = server.Calls.Skip(before).ToArray();
            // Both error logs run first, in the order they were pushed, then the tribe read, then
            // the version check. Error-log bodies are cut at the first comma so only the log text
            // is compared.
            Assert.Equal(new[] {
                "MemberAction/sendErrorLog {\"log\":\"first\"", "MemberAction/sendErrorLog {\"log\":\"second\"",
                "TribalAction/readTribalInfo {}", "MemberAction/versionCheck {\"version\":\"1.0.0\"}" },
                calls.Select(c => c.StartsWith("MemberAction/sendErrorLog") ? c.Substring(0, c.IndexOf(",")) : c));
        }
    }
}
