using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DinoTests : IDisposable
    {
        GameServer server;

        public void Dispose() => server?.Dispose();

        static GameObject Find(string path) => GameObject.Find(path);

        static string Text(string path) => System.Text.RegularExpressions.Regex.Replace(Find(path).GetComponent<TextMesh>().text, "<[^>]*>", "");

        [Fact]
        public void TappingAZooShowsItsDino()
        {
            server = Play.StartGame();
            Host.Wait(17);
            ZooEditDialog dialog = Find("WindowManager/HouseDialogs/ZooEditDialog").GetComponent<ZooEditDialog>();
            Assert.True(dialog.isHiding());
            PlayerHost.Player.Tap("DinoZoo(Clone)");
            Host.Frames(3);
            // The tribe's dino in zoo 1 is at level 3.
            Assert.False(dialog.isHiding());
            Assert.Equal("Lv.3", Text("WindowManager/HouseDialogs/ZooEditDialog/DinoLevel"));
        }

        [Fact]
        public void TheZoosDinoOpensItsLeveling()
        {
            server = Play.StartGame();
            Host.Wait(17);
            PlayerHost.Player.Tap("DinoZoo(Clone)");
            PlayerHost.Player.Tap("WindowManager/HouseDialogs/ZooEditDialog/LevelingButton");
            Host.Frames(3);
            // No tributes yet: the level stays, nothing to pay, the hint asks for tributes.
            Assert.Equal("LV3", Text("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/Level"));
            Assert.Equal("0", Text("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/Cost"));
            Assert.NotNull(Find("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/TributeDinoArea/Hint"));
        }

        [Fact]
        public void TheTributeAreaListsTheOtherDinos()
        {
            server = Play.StartGame();
            Host.Wait(17);
            PlayerHost.Player.Tap("DinoZoo(Clone)");
            PlayerHost.Player.Tap("WindowManager/HouseDialogs/ZooEditDialog/LevelingButton");
            Host.Frames(3);
            PlayerHost.Player.Tap("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/TributeDinoArea");
            Host.Frames(3);
            DinoListDialog list = Find("WindowManager/DinoDialogs/DinoListDialog(Clone)").GetComponent<DinoListDialog>();
            Assert.False(list.isHiding());
            // The dino being levelled is no tribute of its own: only Tri is listed, of the tribe's two dinos.
            Assert.Equal(new[] { 2 }, list.shownDinos.Select(d => d.id));
            Assert.Equal("LV2", Text("WindowManager/DinoDialogs/DinoListDialog(Clone)/ScrollField/ScrollFieldContent/DinoCell(Clone)/Level"));
            Assert.Equal("2/10", Text("WindowManager/DinoDialogs/DinoListDialog(Clone)/Count"));
        }

        [Fact]
        public void ADinoInTheListShowsItsInfo()
        {
            server = Play.StartGame();
            Host.Wait(17);
            PlayerHost.Player.Tap("DinoZoo(Clone)");
            PlayerHost.Player.Tap("WindowManager/HouseDialogs/ZooEditDialog/LevelingButton");
            Host.Frames(3);
            PlayerHost.Player.Tap("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/TributeDinoArea");
            Host.Frames(3);
            PlayerHost.Player.Tap("WindowManager/DinoDialogs/DinoListDialog(Clone)/ScrollField/ScrollFieldContent/DinoCell(Clone)/DinoInfoButton");
            Host.Frames(3);
            const string info = "WindowManager/DinoDialogs/DinoInfoDialog(Clone)/DinoInfoArea/";
            Assert.False(Find("WindowManager/DinoDialogs/DinoInfoDialog(Clone)").GetComponent<DinoInfoDialog>().isHiding());
            // Tri, species 1 at level 2: HP and attack go up a straight line from level 1 (100, 10) to level 30 (1000, 100).
            Assert.Equal("NO.001", Text(info + "ID"));
            Assert.Equal("LV:2", Text(info + "Level"));
            Assert.Equal("HP:131", Text(info + "HP"));
        }

        [Fact]
        public void AChosenTributeGivesItsExpForCoins()
        {
            server = Play.StartGame();
            Host.Wait(17);
            PlayerHost.Player.Tap("DinoZoo(Clone)");
            PlayerHost.Player.Tap("WindowManager/HouseDialogs/ZooEditDialog/LevelingButton");
            Host.Frames(3);
            PlayerHost.Player.Tap("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/TributeDinoArea");
            Host.Frames(3);
            PlayerHost.Player.Tap("WindowManager/DinoDialogs/DinoListDialog(Clone)/ScrollField/ScrollFieldContent/DinoCell(Clone)");
            Assert.Equal(new[] { 2 }, Find("WindowManager/DinoDialogs/DinoListDialog(Clone)").GetComponent<DinoListDialog>().selectedDino);
            PlayerHost.Player.Tap("WindowManager/DinoDialogs/DinoListDialog(Clone)/OKButton");
            Host.Frames(3);
            // Tri (level 2, two stars) gives 20 x 2 x 2 = 80 exp for 80 coins.
            Assert.Equal("80", Text("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/Cost"));
            Assert.Equal("LV3", Text("WindowManager/DinoDialogs/DinoLevelingDialog(Clone)/Level"));
        }
    }
}
