using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The PvP scene from the start: the auto-combat lesson's pause, the bench's attacker.</summary>
    public class PvpPauseBenchTests : IDisposable
    {
        GameServer server;

        public void Dispose() => server?.Dispose();

        static void Tap(string path) => PlayerHost.Player.Tap(path);

        [Fact]
        public void WhileTheAutoCombatLessonPausesTheTutorialsFirstFightTheDinoStands()
        {
            // A tribe at the tutorial's stage 1009 goes from the combat menu to the cave's first stage.
            server = Play.StartGame(Play.Replies(("TaskAction/readTasks",
                "{\"isSuccess\":true,\"now\":{{now}},\"data\":{\"tasks\":[{\"id\":1009,\"groupId\":1000,\"count\":0,\"finished\":false}]}}")));
            Host.Wait(2);
            Play.Tap(UnityEngine.Object.FindObjectOfType<CombatNaviBar>().combatBtn.gameObject);
            Host.Wait(1);
            Tap("WindowManager/PvPDialogs/CombatModeSelectDialog/PvEBtn");
            Host.Wait(5);
            Tap("PvEcaveScene/Map1/1-1-1");
            Host.Wait(1);
            Tap("PvEcaveScene/CutscenePlayer(Clone)/TalkBubble/NextButton");
            Host.Wait(1.5f);
            Tap("WindowManager/PvEDialogs/PvEStageSummaryDialog/Attack");
            Host.Wait(1);
            Tap("WindowManager/PvEDialogs/DinoSelectDialog/OKButton");
            Host.Wait(3);
            PVPGameManager fight = PVPGameManager.getRuntime();
            Assert.True(fight.pause);
            Transform dino = fight.dino.transform;
            float x = dino.position.x;
            Host.Wait(1);
            Assert.Equal(x, dino.position.x);
            // The lesson's two lines read, the battle goes on and the dino walks again.
            Tap("CameraPivot/TalkBubble_Small(Clone)/NextButton");
            Host.Wait(1);
            Tap("CameraPivot/TalkBubble_Small(Clone)/NextButton");
            Host.Wait(1);
            Assert.False(fight.pause);
            Assert.True(dino.position.x > x);
        }

        [Fact]
        public void TheBenchsQuickStartSendsItsDummyAttackerToFightBesideTheDino()
        {
            server = Play.StartScene("DummyPVP");
            Host.Wait(4);
            Tap("Quick Start");
            Host.Wait(1);
            PVPGameManager manager = PVPGameManager.getRuntime();
            Assert.Equal(101, manager.soldier_01.type);
            Transform soldier = GameObject.Find("Soldier1").transform;
            float x = soldier.position.x;
            Host.Wait(8);
            Assert.True(soldier.position.x > x);
            // The farmer's hits (6, the dino's are 12: without an element, both are weak against the tower's fire) land on the tower.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<PVPFloatTextController>(), t => t.GetComponent<TextMesh>().text == "6");
        }
    }
}
