using System;
using System.Linq;
using System.Text.Json;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The defender's towers fight back in the PvP scene.</summary>
    public class PvpTowerTests : IDisposable
    {
        GameServer server;

        public void Dispose() => server?.Dispose();

        /// <summary>The PvP bench's Quick Start battle, a second in; its dino.</summary>
        PVPActor QuickStart()
        {
            server = Play.StartScene("DummyPVP");
            Host.Wait(4);
            PlayerHost.Player.Tap("Quick Start");
            Host.Wait(1);
            return PVPGameManager.getRuntime().dino.GetComponent<PVPActor>();
        }

        [Fact]
        public void TheBenchsArrowTowerShootsTheDinoOnceItComesInRange()
        {
            PVPActor dino = QuickStart();
            // The tower's first arrow flies once the dino comes within its range (6) and hurts it on arrival.
            while (UnityEngine.Object.FindObjectsOfType<Projectile>().Length == 0) Host.Frames(1);
            Assert.InRange(4f - dino.transform.position.x, 5.5f, 6f);
            Assert.Equal(dino.getMaxHP(), dino.getHP());
            Host.Wait(1);
            Assert.True(dino.getHP() < dino.getMaxHP());
            // The buff console's events: the tower's attack on the dino, its hunter's 15 with her fire.
            BtEvent shot = BtEventManager.getRuntime().latests.First(e => e.sender.ToString() == "House1");
            Assert.Equal(new BtEvent.ISender[] { dino }, shot.currentTargets);
            Assert.Equal(18.75f, shot.damageResult);
        }

        [Fact]
        public void ATowersHitShowsItsAmountOverTheDino()
        {
            PVPActor dino = QuickStart();
            while (dino.getHP() == dino.getMaxHP()) Host.Frames(1);
            // The arrow's 18.75 (the hunter's 15 with her fire) shows as 18, over the dino.
            PVPFloatTextController text = UnityEngine.Object.FindObjectsOfType<PVPFloatTextController>().Single();
            Assert.Equal("18", text.GetComponent<TextMesh>().text);
            Bounds body = dino.GetComponent<Collider2D>().bounds;
            Assert.InRange(text.transform.position.x, body.min.x, body.max.x);
            Assert.True(text.transform.position.y > dino.transform.position.y);
        }

        [Fact]
        public void AReplaysEggTowerBlastsTheDinoWhileItsVoodooTowerFurtherOnWaits()
        {
            string defense = "{\"memberID\": 1001, \"houses\": [{\"id\": 41, \"type\": 3, \"level\": 1, \"positionID\": 1, \"defendedAreaPeopleSequence\": [1]}, " +
                "{\"id\": 42, \"type\": 1, \"level\": 1, \"positionID\": 2, \"defendedAreaPeopleSequence\": [1]}], " +
                "\"people\": [{\"id\": 1, \"profession\": 100, \"ivDps\": 0.5}], \"dinos\": []}";
            string offense = "{\"memberID\": 2002, \"houses\": [], \"people\": [], \"dinos\": [{\"id\": 31, \"staticDataID\": 1, \"level\": 4, \"curSkin\": 1}]}";
            string process = "{\"seed\": 4242, \"gameplay\": \"[]\", \"result\": " + JsonSerializer.Serialize("{\"gameResult\": false, \"houseCoin\": []}") +
                ", \"defenseInfo\": " + JsonSerializer.Serialize(defense) + ", \"offensiveInfo\": " + JsonSerializer.Serialize(offense) + "}";
            server = Play.StartScene("DummyPVP", Play.Replies(("PvpAction/readReplay",
                "{\"isSuccess\": true, \"now\": {{now}}, \"data\": {\"pvpprocess\": " + JsonSerializer.Serialize(process) + "}}")));
            Host.Wait(4);
            PlayerHost.Player.Tap("Read Replay");
            Host.Wait(8);
            Assert.Equal(PvpModeSet.replay, DatabaseManager.getRuntime().pvpSetInfoObject.pvpMode);
            PVPActor dino = PVPGameManager.getRuntime().dino.GetComponent<PVPActor>();
            Assert.True(dino.getHP() < dino.getMaxHP());
            Assert.NotNull(GameObject.Find("EggBlast(Clone)"));
            // The dino stands at the egg tower, out of the voodoo tower's range.
            Assert.Contains(BtEventManager.getRuntime().latests, e => e.sender.ToString() == "House41");
            Assert.DoesNotContain(BtEventManager.getRuntime().latests, e => e.sender.ToString() == "House42");
        }
    }
}
