using System;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The screen follows the camera: the village pans, and what a scene shows lies in view wherever the camera stands.</summary>
    public class CameraViewTests : IDisposable
    {
        /// <summary>
        /// Set by each test as it starts the game; it stays null if a test stops before that, so
        /// Dispose calls it with a null check.
        /// </summary>
        GameServer server;

        public void Dispose() => server?.Dispose();

        /// <summary>
        /// The camera pivot's world x, looked up afresh on every read; 0 is the village's starting
        /// view, as the raid test checks after its return.
        /// </summary>
        static float Pivot => GameObject.Find("CameraPivot").transform.position.x;

        /// <summary>The object lies between the screen's top left and bottom right corners, where a person sees and taps.</summary>
        static void AssertInView(GameObject go)
        {
            // Both corners are read at call time, so the check follows the camera after any pan;
            // only x and y are compared, z is not, and both ends of each range count as inside.
            Vector3 p = go.transform.position;
            Vector3 topLeft = GameObject.Find("CameraPivot/UIAnchors/TopLeft").transform.position;
            Vector3 bottomRight = GameObject.Find("CameraPivot/UIAnchors/BottomRight").transform.position;
            Assert.InRange(p.x, topLeft.x, bottomRight.x);
            Assert.InRange(p.y, bottomRight.y, topLeft.y);
        }

        [Fact]
        public void ADragWhereNothingTakesItPansTheVillageAndAHousesDialogOpensInView()
        {
            server = Play.StartGame();
            Host.Wait(17);
            // The parked blockers of the market and dino dialogs take nothing: the village follows the finger.
            GameObject center = GameObject.Find("CameraPivot/UIAnchors/Center");
            // A drag of -5 in x moves the pivot the other way, from 0 to between 4 and 5: the
            // village pans against the finger.
            Play.Drag(center, -5, 0);
            Assert.InRange(Pivot, 4f, 5f);
            GameObject zoo = GameObject.Find("DinoZoo(Clone)");
            while (Pivot < zoo.transform.position.x - 2f) Play.Drag(center, -5, 0);
            Play.Tap(zoo);
            Host.Wait(1);
            // The empty path checks the dialog itself; the other two check its leveling and skin
            // buttons.
            foreach (string path in new[] { "", "/LevelingButton", "/SkinButton" })
                AssertInView(GameObject.Find("WindowManager/HouseDialogs/ZooEditDialog" + path));
            AssertInView(GameObject.Find("StatusBar"));
            AssertInView(UnityEngine.Object.FindObjectOfType<ChatNaviBar>().chatBtn.gameObject);
        }

        [Fact]
        public void TheGuildsRaidOpponentScreenLiesInViewAndTheVillageStartsAtItsOwnViewAgain()
        {
            server = Play.StartGame();
            // Tapping the guild sign leaves the village, and the wait lets the guild scene come up
            // before the raid dialog is opened.
            PlayerHost.Player.Tap(UnityEngine.Object.FindObjectOfType<GuildSign>().gameObject);
            Host.Wait(3);
            PvPOpponentSelectDialog dialog = BattleTests.OpenTheRaidOpponent();
            foreach (Component button in new Component[] { dialog.attackBtn, dialog.exitBtn, dialog.refreshBtn }) AssertInView(button.gameObject);
            GameObject info = dialog.transform.Find("BottomLeft/InfoBtn").gameObject;
            // The info button must be shown as well as lie in view, and its tap must show the info
            // bubble.
            Assert.False(info.GetComponent<UIButton>().isHiding());
            AssertInView(info);
            PlayerHost.Player.Tap(info);
            Assert.False(dialog.transform.Find("InfoBubble").GetComponent<UIIcon>().isHiding());
            // Backs out one screen at a time: the bubble's cancel, the dialog's exit, the combat
            // mode cancel, then the guild menu's return to the village.
            PlayerHost.Player.Tap(dialog.transform.Find("InfoBubble/CancelBtn").gameObject);
            PlayerHost.Player.Tap(dialog.exitBtn.gameObject);
            PlayerHost.Player.Tap("WindowManager/PvPDialogs/CombatModeSelectDialog/ButtonCancel");
            PlayerHost.Player.Tap("WindowManager/NaviBars/GuildMenuNaviBar/ReturnButton");
            Host.Wait(3);
            Assert.Equal("SLG", SceneManager.GetActiveScene().name);
            // The pivot must be exactly 0, the village's own view, after coming back from the
            // guild scene.
            Assert.Equal(0f, Pivot);
        }

        [Fact]
        public void TheNationWarsChatButtonLiesInViewAndOpensTheChat()
        {
            server = GuildTests.StartInTheWar();
            // The chat button is reached through the war navigation bar's own chat bar, not the
            // one found by type in the village test.
            GameObject button = UnityEngine.Object.FindObjectOfType<NationWarNaviBar>().chatNaviBar.chatBtn.gameObject;
            AssertInView(button);
            PlayerHost.Player.Tap(button);
            Assert.False(UnityEngine.Object.FindObjectOfType<ChatDialog>().isHiding());
        }
    }
}
