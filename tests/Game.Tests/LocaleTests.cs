/*
 * Checks that screens show their translated texts rather than locale keys. Each test starts the
 * game through Play, taps or opens windows, waits for frames to run, and then compares
 * tag-stripped TextMesh texts with the expected strings. It also asserts that no TextMesh anywhere
 * in the scene still reads as a key path. The server is kept in a field so that Dispose can stop
 * it after each test.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LocaleTests : IDisposable
    {
        /// <summary>
        /// Set by each test's StartGame call; the null check in Dispose covers a test that fails
        /// before the server starts.
        /// </summary>
        GameServer server;

        public void Dispose() => server?.Dispose();

        /// <summary>The shown texts that read as a key path of the locale ("tutorial.ins2-c-1") where its text belongs.</summary>
        static string[] KeysShown() => UnityEngine.Object.FindObjectsOfType<TextMesh>().Select(t => t.text)
            .Where(s => Regex.IsMatch(s ?? "", @"\b(dialogs?|tutorial|connection|pvp|icons|timeFormat|items?|dinos|dinoSkins|houses|profession|abilities|guildSkills|animations|Missions|NPC|soulBones|tribalEvent|nationWar|pve|gossip)\.[\w.()-]+")).ToArray();

        /// <summary>
        /// Removes every angle-bracket tag, so "&lt;b&gt;選單&lt;/b&gt;" compares equal to "選單".
        /// </summary>
        static string Shown(string path) => Regex.Replace(GameObject.Find(path).GetComponent<TextMesh>().text, "<[^>]*>", "");

        [Fact]
        public void TheTutorialsTowerLessonAndTheVillageShowTheirTextsNotTheirKeys()
        {
            // The reply folder is listed ahead of the default replies, and it makes readTasks
            // report task 1004 as unfinished.
            server = Play.StartGame(Play.Replies(("TaskAction/readTasks",
                "{\"isSuccess\":true,\"now\":{{now}},\"data\":{\"tasks\":[{\"id\":1004,\"groupId\":1000,\"count\":0,\"finished\":false}]}}")));
            Host.Wait(3);
            PlayerHost.Player.Tap("TutorialTutor(Clone)/CutscenePlayer(Clone)/TalkBubble/NextButton");
            Host.Wait(1.5f);
            Assert.Equal("點這座塔", Shown("TutorialTutor(Clone)/InstructionPanel/Text"));
            // Scans every TextMesh in the scene, not just the instruction panel.
            Assert.Empty(KeysShown());
            PlayerHost.Player.Tap("arrowTower_001(Clone)/SLGTower(Clone)");
            Host.Wait(1.5f);
            Assert.Equal("這裡可以看到住在塔裡的村民。", Shown("TutorialTutor(Clone)/TalkBubble/Text"));
            Assert.Empty(KeysShown());
        }

        [Fact]
        public void TheZooAndTheMarketNameTheDefaultWorldsDinoAndItems()
        {
            server = Play.StartGame();
            Host.Wait(5);
            Assert.Equal("選單", Shown("CameraPivot/UIAnchors/BottomRight/MenuNaviBar/MenuTitle"));
            PlayerHost.Player.Tap("DinoZoo(Clone)");
            Host.Wait(1);
            Assert.Equal("迅猛龍", Shown("WindowManager/HouseDialogs/ZooEditDialog/DinoName"));
            Assert.Empty(KeysShown());
            // Opens the market window through WindowManager directly rather than by tapping.
            WindowManager.getRuntime().open("menuDialogs", MenuDialogs.MenuDialogEntry.market);
            Host.Wait(2);
            // The slot's item type 2 is named by its ItemType, as every item text is.
            Assert.Equal("靈魂寶石", Shown("WindowManager/MenuDialogs/MarketDialog/MarketPage/Slot0/Name"));
            Assert.Empty(KeysShown());
        }
    }
}
