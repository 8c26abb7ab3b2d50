using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>A replay from the battle log is left by its close button; the war's opponent screen shows in view.</summary>
    public class PvpExitWarTests : IDisposable
    {
        /// <summary>
        /// Set by each test, then stopped by Dispose.
        /// </summary>
        GameServer server;

        public void Dispose() => server?.Dispose();

        [Fact]
        public void AReplayThatHasPlayedOutIsLeftForTheVillageByItsCloseButton()
        {
            server = Play.StartGame();
            Host.Wait(2);
            Play.Tap(UnityEngine.Object.FindObjectOfType<CombatNaviBar>().recordBtn.gameObject);
            Host.Frames(10);
            PlayerHost.Player.Tap("WindowManager/PvPDialogs/CombatRecordDialog/DefensePage/ScrollField/Content/Record_701");
            Host.Wait(3);
            PVPGameManager replay = PVPGameManager.getRuntime();
            // Waits the replay's whole play time plus 2 s, so it has played out.
            Host.Wait(replay.maxPlayGameTime + 2);
            // Played out, its result is closed at once.
            Assert.Equal(PVPGameManager.PVPGameStep.GameOverShow, replay.gameStep);
            // For a replay, the result dialog's OK button stays hidden, so the close button is the
            // way out.
            Assert.True(GameObject.Find("BattleResultDialog/OkButton").GetComponent<UIButton>().isHiding());
            PlayerHost.Player.Tap("PVPManager/CloseButton");
            Host.Wait(3);
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
            // The village has nothing of the replay to apply.
            Assert.Null(DatabaseManager.getRuntime().combatResult);
        }

        [Fact]
        public void TheWarsOpponentScreenShowsInViewAndItsExitTakesTheTap()
        {
            server = GuildTests.StartInTheWar();
            Play.Tap(UnityEngine.Object.FindObjectsOfType<NationWarBattlePoint>().Single(p => p.id == 2).gameObject);
            Host.Wait(1);
            Play.Tap(UnityEngine.Object.FindObjectOfType<NationWarOpponentDialog>().opponentBtns[0].gameObject);
            Host.Wait(1);
            PvPOpponentSelectDialog dialog = UnityEngine.Object.FindObjectOfType<PvPOpponentSelectDialog>();
            foreach (Component part in new Component[] { dialog.enemyInfo, dialog.attackBtn, dialog.exitBtn })
            {
                // Viewport coordinates run from 0 to 1 across the camera's view, so each part must
                // lie strictly inside. On failure the message gives the part's world position.
                Vector3 v = Camera.main.WorldToViewportPoint(part.transform.position);
                Assert.True(v.x > 0 && v.x < 1 && v.y > 0 && v.y < 1, part.name + " at " + part.transform.position);
            }
            // In front of the screen's background, Exit takes the tap.
            Play.Tap(dialog.exitBtn.gameObject);
            Host.Wait(1);
            Assert.True(dialog.isHiding());
        }
    }
}
