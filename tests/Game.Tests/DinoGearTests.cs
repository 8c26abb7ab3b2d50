using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A dino's gear from the start: skins, souls, soul-bone sets and the totem's look.</summary>
    public class DinoGearTests : IDisposable
    {
        /// <summary>
        /// Set by StartWithTribe; Dispose skips it when a test never started the game.
        /// </summary>
        GameServer server;

        public void Dispose() => server?.Dispose();

        static GameObject Find(string path) => GameObject.Find(path);

        /// <summary>
        /// Each tap is followed by three frames, so the next lookup finds what the tap opened.
        /// </summary>
        static void Tap(string path) { PlayerHost.Player.Tap(path); Host.Frames(3); }

        /// <summary>
        /// The server's call list is copied under its own lock, so the test searches a snapshot
        /// while the server may still be adding calls.
        /// </summary>
        string[] Calls() { lock (server.Calls) return server.Calls.ToArray(); }

        /// <summary>
        /// Strips anything between angle brackets from the label so markup takes no part in
        /// comparisons; for example, "&lt;b&gt;+1&lt;/b&gt;" reads "+1".
        /// </summary>
        static string Text(string path) => System.Text.RegularExpressions.Regex.Replace(Find(path).GetComponent<TextMesh>().text, "<[^>]*>", "");

        static DatabaseManager Db => DatabaseManager.getRuntime();

        /// <summary>
        /// These paths end in a slash so a child name can be appended; Souls, Sets and Edit point
        /// at spawned clones under the dino dialogs.
        /// </summary>
        const string Zoo = "WindowManager/HouseDialogs/ZooEditDialog/";
        const string Dinos = "WindowManager/DinoDialogs/";
        const string Souls = Dinos + "SoulEquipDialog(Clone)/";
        const string Sets = Dinos + "SelectSoulBoneSetDialog(Clone)/";
        const string Edit = Dinos + "SoulBoneEditDialog(Clone)/";

        /// <summary>Starts the default world, its tribe changed by the edit; waits for the village.</summary>
        void StartWithTribe(Func<string, string> edit)
        {
            // The stored reply is read as text and handed to the edit, which patches it with
            // string Replace; a search text the file does not hold leaves the reply unchanged, so
            // the edits rely on the file's exact spacing.
            string tribe = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "TribalAction", "readTribalInfo.json"));
            // With no edit the game starts on its stock replies; with one, only the
            // TribalAction/readTribalInfo reply is swapped for the edited text.
            server = edit == null ? Play.StartGame() : Play.StartGame(Play.Replies(("TribalAction/readTribalInfo", edit(tribe))));
            Host.Wait(17);
        }

        /// <summary>
        /// Opens the zoo's edit dialog in the unedited world and taps the named button; the extra
        /// three frames let that button's dialog build.
        /// </summary>
        void OpenZooDialog(string button)
        {
            StartWithTribe(null);
            Tap("DinoZoo(Clone)");
            Tap(Zoo + button);
            Host.Frames(3);
        }

        /// <summary>The village with an arena dino (Ark, id 3); its zoo dialog opens on the soul-bone sets.</summary>
        void OpenSoulBoneSets()
        {
            // Adds arenaAttackerDinoId 3 after dinoLimit and puts a dino with id 3 at the head of
            // the dinos list, giving the arena an attacker.
            StartWithTribe(t => t.Replace("\"dinoLimit\": 10,", "\"dinoLimit\": 10, \"arenaAttackerDinoId\": 3,")
                .Replace("\"dinos\": [", "\"dinos\": [{\"id\": 3, \"staticDataID\": 1, \"nickname\": \"Ark\", \"level\": 5},"));
            Tap("Arena");
            Tap(Zoo + "SoulBoneButton");
        }

        void OpenSetEditing()
        {
            // Adds a tap on the set dialog's edit button, which opens the editing dialog on the
            // set chosen first.
            OpenSoulBoneSets();
            Tap(Sets + "ButtonEdit");
        }

        [Fact]
        public void TheArenaZooAsksWhetherToGrowItsAttackerOrItsDefenderAndGrowsTheOneChosen()
        {
            // Dino 3 becomes the arena attacker and dino 4 the defender, each at level 5 under a
            // cap of 10, so either can grow and the choice decides which id is sent.
            StartWithTribe(t => t.Replace("\"dinoLimit\": 10,", "\"dinoLimit\": 10, \"arenaAttackerDinoId\": 3, \"arenaDefenderDinoId\": 4,")
                .Replace("\"dinos\": [", "\"dinos\": [{\"id\": 3, \"staticDataID\": 1, \"level\": 5, \"curLevelCap\": 10}, {\"id\": 4, \"staticDataID\": 1, \"level\": 5, \"curLevelCap\": 10},"));
            Tap("Arena");
            Tap(Zoo + "GrowingButton");
            Host.Frames(3);
            // Choosing the dino on the defend page makes the grow call carry id 4, the defender.
            Tap("WindowManager/HouseDialogs/ArenaEditDialog(Clone)/ChooseDinoPage/DefendDino");
            Host.Frames(3);
            Tap(Dinos + "DinoGrowingDialog(Clone)/ConfirmButton");
            Host.Wait(5);
            Assert.Contains("DinoAction/growingDino {\"dino\":{\"id\":4}}", Calls());
        }

        // ---- skins

        [Fact]
        public void ASkinForSaleIsBoughtInTheDinoLab()
        {
            StartWithTribe(null);
            Tap("DinoLab(Clone)");
            // Opening the lab asks the server for skins; the call is checked by its prefix only.
            Assert.Contains(Calls(), c => c.StartsWith("DinoAction/readDinoSkin"));
            // Series 1 holds skin 2 alone: it opens in the browser, for sale at 30 soul gems.
            Tap("WindowManager/HouseDialogs/DinoLabDialog/ScrollField/Content/DinoSkinCell(Clone)");
            SkinBrowseDialog browser = Find(Dinos + "SkinBrowseDialog(Clone)").GetComponent<SkinBrowseDialog>();
            Assert.Equal(2, browser.centeredSkinID);
            Assert.Equal("30", browser.forSaleCost.text);
            Tap(Dinos + "SkinBrowseDialog(Clone)/ForSale/BuyBtn");
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            Assert.Contains("DinoAction/buyDinoSkin {\"skinId\":2}", Calls());
            // The tribe's 50 soul gems drop to 20 after the 30 spent, and skin 2 joins the owned
            // list.
            Assert.Equal(20, Db.tribeInfo.soulGem);
            Assert.Contains(2, Db.possessDinoSkinsList);
            Assert.Equal(0, browser.currentSalingState);
        }

        [Fact]
        public void TheSkinPurchaseAsksWithItsCost()
        {
            StartWithTribe(null);
            Tap("DinoLab(Clone)");
            Tap("WindowManager/HouseDialogs/DinoLabDialog/ScrollField/Content/DinoSkinCell(Clone)");
            Tap(Dinos + "SkinBrowseDialog(Clone)/ForSale/BuyBtn");
            // The label is compared with its tags stripped by Text; it carries the cost 30 and the
            // skin's name.
            Assert.Equal("要花 30 靈魂寶石購買 火焰外觀 嗎？", Text("ConfirmSpendSoulgemDialog(Clone)/Label"));
        }

        [Fact]
        public void AnOwnedSkinIsPutOnTheZoosDino()
        {
            OpenZooDialog("SkinButton");
            // Rex wears skin 1; skin 2 is not owned, skin 3 is.
            Tap(Dinos + "SkinEquipDialog(Clone)/ButtonRight");
            // While an unowned skin is centered, the equip button's collider is off, so a tap on
            // it does nothing.
            Assert.False(Find(Dinos + "SkinEquipDialog(Clone)/ButtonEquip").GetComponent<Collider2D>().enabled);
            Tap(Dinos + "SkinEquipDialog(Clone)/ButtonRight");
            Tap(Dinos + "SkinEquipDialog(Clone)/ButtonEquip");
            Host.Frames(10);
            // The dino is dressed once: one call, one new dino in the zoo.
            Assert.Equal(new[] { "DinoAction/changeDinoSkin {\"dinoId\":1,\"skinId\":3}" }, Calls().Where(c => c.StartsWith("DinoAction/changeDinoSkin")));
            Assert.Equal(3, Db.tribeInfo.dinos.Find(d => d.id == 1).curSkin);
            // The zoo holds exactly one dino object, named for skin 3.
            Assert.Equal(new[] { "DinoSkin_00003(Clone)" }, Find("DinoZoo(Clone)").GetComponentsInChildren<Dino>().Select(d => d.name));
        }

        // ---- souls

        [Fact]
        public void AFreeDinoIsWornAsASoul()
        {
            OpenZooDialog("SoulButton");
            // Rex has one open slot; Tri, in no zoo, is listed and goes into it.
            Tap(Souls + "ScrollField/Content/SoulCandidate(Clone)");
            // equipDinoIds has three slots: Tri, id 2, in the open one, and -2 in the two locked
            // ones.
            Assert.Contains("DinoAction/changeEquipDinoIds {\"targetType\":0,\"targetId\":1,\"equipDinoIds\":[2,-2,-2]}", Calls());
            // The slot shows the worn dino's soul level, read from the database, after the "S.LV:"
            // prefix.
            Assert.Equal("S.LV:" + Db.tribeInfo.dinos.Find(d => d.id == 2).soulLevel, Text(Souls + "SoulDisplay/Soul0/Level"));
            // Its wait starts now.
            Assert.InRange(DatabaseManager.now - Db.tribeInfo.dinos.Find(d => d.id == 2).startEquipCDTime, 0, 1000);
        }

        [Fact]
        public void ALockedSoulSlotIsBought()
        {
            OpenZooDialog("SoulButton");
            Tap(Souls + "SoulDisplay/Soul1");
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            // The second slot costs 20 of the tribe's 50 soul gems and opens empty.
            Assert.Single(Calls(), c => c == "DinoAction/buyEquipDinoSlot {\"targetType\":0,\"targetId\":1}");
            Assert.Equal(30, Db.tribeInfo.soulGem);
            // The bought slot turns from -2 to -1, open and empty, while the third stays locked at
            // -2.
            Assert.Equal(new[] { -1, -1, -2 }, Db.tribeInfo.dinos.Find(d => d.id == 1).equipDinoIds);
            // Once the slot is open, its lock icon's renderer is off.
            Assert.False(Find(Souls + "SoulDisplay/Soul1/Lock").GetComponent<Renderer>().enabled);
        }

        [Fact]
        public void ASoulsWaitIsBoughtOff()
        {
            OpenZooDialog("SoulButton");
            // Tri is worn, then taken off: it must wait an hour before it is worn again, or the wait is bought off.
            Tap(Souls + "ScrollField/Content/SoulCandidate(Clone)");
            Tap(Souls + "SoulDisplay/Soul0");
            Tap(Souls + "ScrollField/Content/SoulCandidate(Clone)");
            Tap("ConfirmSpendSoulgemDialog(Clone)/YesButton");
            // 60 minutes left, one soul gem a started 10 minutes.
            Assert.Single(Calls(), c => c == "DinoAction/speedUpDinoEquipCDTime {\"dinoId\":2,\"soulGem\":6}");
            // 50 - 6 = 44 soul gems are left, and the wait's start goes back to -1.
            Assert.Equal(44, Db.tribeInfo.soulGem);
            Assert.Equal(-1, Db.tribeInfo.dinos.Find(d => d.id == 2).startEquipCDTime);
        }

        [Fact]
        public void TheSoulWindowRecommendsTheDinoSetsAndASetNarrowsTheList()
        {
            OpenZooDialog("SoulButton");
            // Of the default world's two sets the dinos' one shows; the tower's does not.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<SetRecommendDisplay>(), d => !d.isHiding());
            Tap(Souls + "SetRecommend/Content/SetRecommendDisplay(Clone)/ActivateButton");
            // Activating the shown set sets the dialog's filter to set 1; TrimEnd drops the path's
            // closing slash so Find returns the dialog itself.
            Assert.Equal(1, Find(Souls.TrimEnd('/')).GetComponent<SoulEquipDialog>().filterSetID);
        }

        // ---- soul-bone sets

        [Fact]
        public void TheChosenSetIsPutOnTheArenaDino()
        {
            OpenSoulBoneSets();
            SelectSoulBoneSetDialog dialog = Find(Dinos + "SelectSoulBoneSetDialog(Clone)").GetComponent<SelectSoulBoneSetDialog>();
            // The tribe's first set, Hunt, is chosen first; a tap on Guard chooses it instead.
            Assert.Equal("Hunt", dialog.selectedSet.name);
            // The displays come in list order, so index 0 is Hunt and index 1 is Guard.
            SoulBoneSetDisplay[] shown = Find(Sets + "ScrollField/Content").GetComponentsInChildren<SoulBoneSetDisplay>();
            Play.Tap(shown[1].gameObject);
            Host.Frames(3);
            Assert.Equal("Guard", dialog.selectedSet.name);
            // Only the chosen display shows its frame.
            Assert.False(shown[1].chooseFrame.isHiding());
            Assert.True(shown[0].chooseFrame.isHiding());
            Tap(Sets + "ButtonEquip");
            // The equip call sends set 2 with arena dino 3, and the second set in the tribe's list
            // then records dino 3.
            Assert.Single(Calls(), c => c == "SoulBoneAction/equipSoulBoneSet {\"soulBoneSetId\":2,\"dinoId\":3}");
            Assert.Equal(3, Db.tribeInfo.soulBoneSetList[1].dinoID);
        }

        [Fact]
        public void AnotherSetIsBought()
        {
            OpenSoulBoneSets();
            Tap(Sets + "ButtonBuy");
            Tap("YesNoDialog(Clone)/YesButton");
            Host.Wait(1);
            // Two sets owned: the next costs 2 x 20 soul gems and comes empty, as set 3.
            Assert.Single(Calls(), c => c.StartsWith("SoulBoneAction/buySoulBoneSet"));
            // 50 - 40 = 10 soul gems are left; the new set is selected at once, and the list grows
            // to three.
            Assert.Equal(10, Db.tribeInfo.soulGem);
            SoulBoneSet bought = Find(Dinos + "SelectSoulBoneSetDialog(Clone)").GetComponent<SelectSoulBoneSetDialog>().selectedSet;
            Assert.Equal(3, bought.id);
            Assert.All(bought.soulBonesID, id => Assert.Equal(-1, id));
            Assert.Equal(3, Db.tribeInfo.soulBoneSetList.Count);
        }

        [Fact]
        public void ASetIsRenamed()
        {
            OpenSetEditing();
            // Typing into the name box alone sends the rename, with no button tapped, checked
            // after ten frames.
            PlayerHost.Player.Type(Edit + "SoulBoneSetName", "Night");
            Host.Frames(10);
            Assert.Single(Calls(), c => c == "DinoAction/renameSoulBoneSet {\"soulBoneSetId\":1,\"name\":\"Night\"}");
            Assert.Equal("Night", Db.tribeInfo.soulBoneSetList[0].name);
        }

        [Fact]
        public void ABoneFromTheBackpackGoesIntoItsSlot()
        {
            OpenSetEditing();
            // The backpack lists the bones the set does not wear, fewest stars first: bone 13 (slot 1), then bone 12 (slot 2).
            SoulBoneDisplay twelve = Find(Edit + "ScrollField/Content").GetComponentsInChildren<SoulBoneDisplay>().First(d => d.data.soulBoneID == 12);
            Play.Tap(twelve.gameObject);
            Host.Frames(3);
            Tap(Edit + "InfoBubble/ButtonEquip");
            Host.Wait(1);
            // Bone 11 stays in slot 1, bone 12 goes to its own slot 2, and -1 marks the four empty
            // slots.
            Assert.Single(Calls(), c => c == "DinoAction/updateSoulBoneSet {\"soulBoneSetId\":1,\"slots\":[11,12,-1,-1,-1,-1]}");
            Assert.Equal(new[] { 11, 12, -1, -1, -1, -1 }, Db.tribeInfo.soulBoneSetList[0].soulBonesID);
            Assert.Equal("+1", Text(Edit + "SoulBoneSetDisplay/SoulBones/Bone2/Level"));
        }

        [Fact]
        public void ABoneIsTakenOffTheSet()
        {
            OpenSetEditing();
            // Bone1 holds bone 11; for a worn bone, the same ButtonEquip in the bubble takes it
            // off.
            Tap(Edit + "SoulBoneSetDisplay/SoulBones/Bone1");
            Tap(Edit + "InfoBubble/ButtonEquip");
            Host.Wait(1);
            Assert.Single(Calls(), c => c == "DinoAction/updateSoulBoneSet {\"soulBoneSetId\":1,\"slots\":[-1,-1,-1,-1,-1,-1]}");
            // Both records change: the backpack's bone 11 is marked not equipped, and the set's
            // first slot object also holds -1, not only the id array.
            Assert.False(Db.tribeInfo.soulBoneBackPack.Find(b => b.soulBoneID == 11).isEquipped);
            Assert.Equal(-1, Db.tribeInfo.soulBoneSetList[0].soulBones[0].soulBoneID);
        }

        [Fact]
        public void AWornBoneIsEnhancedForCoins()
        {
            OpenSetEditing();
            Tap(Edit + "SoulBoneSetDisplay/SoulBones/Bone1");
            Tap(Edit + "InfoBubble/ButtonEnhance");
            // Bone 11 at +0: the next level costs 5 coins.
            Assert.Equal("5", Text(Edit + "EnhanceDialog/Cost"));
            Tap(Edit + "EnhanceDialog/ButtonConfirm");
            Host.Wait(2);
            Assert.Single(Calls(), c => c == "SoulBoneAction/enhanceSoulBone {\"soulBoneId\":11,\"resourceType\":1}");
            // 5000 - 5 = 4995 coins are left after the enhancement.
            Assert.Equal(4995, Db.tribeInfo.coin);
            // The server's bone, at +1, takes the old one's place in the backpack and the set.
            Assert.Equal(1, Db.tribeInfo.soulBoneBackPack.Find(b => b.soulBoneID == 11).level);
            Assert.Equal("+1", Text(Edit + "SoulBoneSetDisplay/SoulBones/Bone1/Level"));
        }

        [Fact]
        public void ABackpackBoneIsSold()
        {
            OpenSetEditing();
            Tap(Edit + "SellButton");
            const string sell = Dinos + "SellSoulBoneDialog(Clone)/";
            // Bone 13, one star at +0, sells for 100 coins; bone 11 is worn and not listed.
            SoulBoneDisplay[] listed = Find(sell + "ScrollField/Content").GetComponentsInChildren<SoulBoneDisplay>();
            Assert.DoesNotContain(listed, d => d.data.soulBoneID == 11);
            Play.Tap(listed.First(d => d.data.soulBoneID == 13).gameObject);
            Host.Frames(3);
            // For bone 13 alone the sale price reads 100; after the sale it goes back to 0.
            Assert.Equal("100", Text(sell + "SalePrice"));
            Tap(sell + "SellButton");
            Tap("YesNoDialog(Clone)/YesButton");
            Host.Wait(1);
            Assert.Single(Calls(), c => c == "DinoAction/sellSoulBone {\"soulBoneIdList\":[13]}");
            Assert.Null(Db.tribeInfo.soulBoneBackPack.Find(b => b.soulBoneID == 13));
            // 5000 + 100 = 5100 coins, and bone 13 is gone from the backpack.
            Assert.Equal(5100, Db.tribeInfo.coin);
            Assert.Equal("0", Text(sell + "SalePrice"));
        }

        // ---- the totem

        [Fact]
        public void TheTotemTakesAnotherLook()
        {
            // At tribe level 5 a second look is open.
            StartWithTribe(t => t.Replace("\"tribalLevel\": 3,", "\"tribalLevel\": 5,"));
            // The tap goes to the totem's SLGTotem child, not to the Totem object itself.
            Tap("Totem(Clone)/SLGTotem(Clone)");
            const string totem = "WindowManager/HouseDialogs/TotemEditDialog/";
            Tap(totem + "SkinTab");
            // The look is chosen by the icon's id 2, whatever its place in the list, and the tap
            // alone sends upTotem.
            Play.Tap(Find(totem + "ChangeTotemSkinPage/ScrollField/Content").GetComponentsInChildren<UIIcon>().First(i => i.id == 2).gameObject);
            Host.Wait(1);
            Assert.Single(Calls(), c => c == "TribalAction/upTotem {\"photoID_Totem\":2}");
            Assert.Equal(2, Db.userInfo.totemId);
            // The village totem's avatar sprite takes the new look's name.
            Assert.Equal("Totem_002", Find("Totem(Clone)/Avatar").GetComponent<SpriteRenderer>().sprite.name);
            Tap(totem + "ButtonCancel");
            Assert.True(Find("WindowManager/HouseDialogs/TotemEditDialog").GetComponent<TotemEditDialog>().isHiding());
        }

        // ---- rules the jobs rest on

        [Fact]
        public void TheLabGreysOnlyTheSkinsNotOwned()
        {
            StartWithTribe(null);
            Tap("DinoLab(Clone)");
            // The member owns skin 3 (read as the lab opens), not skin 2.
            SpriteRenderer[] icons = Find("WindowManager/HouseDialogs/DinoLabDialog/ScrollField/Content").GetComponentsInChildren<DinoSkinListDisplay>()
                .Select(d => d.transform.Find("Icon").GetComponent<SpriteRenderer>()).ToArray();
            // The icons are in list order: index 1, skin 3, is owned and left white, while index
            // 0, a skin not owned, is tinted.
            Assert.Equal("DinoPick_No00003", icons[1].sprite.name);
            Assert.Equal(Color.white, icons[1].color);
            Assert.NotEqual(Color.white, icons[0].color);
        }

        [Fact]
        public void AnEmptySetNameIsRefusedAsEmpty()
        {
            OpenSetEditing();
            // Two spaces count as an empty name.
            PlayerHost.Player.Type(Edit + "SoulBoneSetName", "  ");
            Host.Frames(5);
            // An empty name holds no banned word: the player is told the name is empty, and nothing is renamed.
            Assert.Equal("名稱不能空白", Text("ConfirmDialog(Clone)/Label"));
            Tap("ConfirmDialog(Clone)/OkButton");
            // No rename call is sent at all, and the first set keeps the name Hunt.
            Assert.DoesNotContain(Calls(), c => c.StartsWith("DinoAction/renameSoulBoneSet"));
            Assert.Equal("Hunt", Db.tribeInfo.soulBoneSetList[0].name);
        }
    }
}
