using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using yIRC;

namespace Game.Tests
{
    /// <summary>
    /// The chat server for the tests: one already listening where the settings point (127.0.0.1:6667),
    /// else an ngircd started here on a free port, its address given to the game through PlayerPrefs.
    /// </summary>
    static class ChatServer
    {
        /// <summary>
        /// Zero until Port is first read, then cached for the process, so every test and peer
        /// shares one chat server.
        /// </summary>
        static int port;
        /// <summary>
        /// The shell wrapping ngircd; it stays null when a server was already listening on 6667.
        /// </summary>
        static Process server;

        public static int Port
        {
            get
            {
                // Port 6667 is tried first, so a chat server already running there is reused and
                // nothing is started.
                if (port == 0) port = Listening(6667) ? 6667 : StartNgircd();
                return port;
            }
        }

        static bool Listening(int p)
        {
            // A completed connect means something accepts TCP on the port; a refused connect
            // surfaces as SocketException and reads as not listening.
            try { using var c = new TcpClient(); c.Connect("127.0.0.1", p); return true; }
            catch (SocketException) { return false; }
        }

        static int StartNgircd()
        {
            // The first of these paths that exists is used; when none does, the exception says how
            // to install the server.
            string exe = new[] { "/usr/sbin/ngircd", "/usr/bin/ngircd", "/usr/local/sbin/ngircd" }.FirstOrDefault(File.Exists)
                ?? throw new InvalidOperationException("ngircd is not installed (apt-get install -y ngircd)");
            // Binding to port 0 makes the OS choose a free port; the listener is stopped at once
            // so ngircd can bind it. The port is only free at that moment and is not held.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            // One directory per port, so runs on different ports don't share config files;
            // CreateDirectory does nothing if the directory already exists.
            string dir = Path.Combine(Path.GetTempPath(), "game-tests-ngircd-" + p);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "motd"), "tests\n");
            // The server listens on loopback only, on the chosen port. MaxConnectionsIP = 0 lifts
            // the per-address limit, which matters because the game and every peer connect from
            // 127.0.0.1. PAM, ident and DNS lookups are off.
            File.WriteAllText(Path.Combine(dir, "ngircd.conf"),
                "[Global]\nName = chat.test\nInfo = tests\nListen = 127.0.0.1\nPorts = " + p + "\nMotdFile = " + Path.Combine(dir, "motd") +
                "\n[Limits]\nMaxNickLength = 30\nMaxConnectionsIP = 0\n[Options]\nPAM = no\nIdent = no\nDNS = no\n");
            // Through a shell that ends the server once the tests' end of its input closes, even if the tests are killed.
            var start = new ProcessStartInfo("/bin/sh") { RedirectStandardInput = true, UseShellExecute = false };
            // After -c, the exe and config paths become $0 and $1 of the script. The script runs
            // ngircd in the foreground (-n) with that config (-f) as a background job, keeps its
            // pid, then blocks in read; once stdin yields a line or ends, it kills the server.
            foreach (string a in new[] { "-c", "\"$0\" -n -f \"$1\" >/dev/null 2>&1 & p=$!; read _; kill $p", exe, Path.Combine(dir, "ngircd.conf") })
                start.ArgumentList.Add(a);
            server = Process.Start(start);
            // Closing the shell's stdin at process exit ends the read, and so the server.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => server.StandardInput.Close();
            // Waits up to 100 × 50 ms = 5 s for the port to accept; the port is returned even if
            // it never does, and the first connect then fails.
            for (int i = 0; i < 100 && !Listening(p); i++) Thread.Sleep(50);
            return p;
        }
    }

    /// <summary>Another player in the chat: a plain IRC client.</summary>
    sealed class Peer : IDisposable
    {
        public readonly IrcClient irc = new IrcClient();
        /// <summary>
        /// Channel messages are stored as "channel text" and parts as "PART channel nick"; the
        /// tests match these exact strings.
        /// </summary>
        public readonly List<string> seen = new List<string>();

        public Peer(string nick, params string[] channels)
        {
            irc.OnChannelMessage += (c, n, t) => seen.Add(c + " " + t);
            irc.OnPart += (c, n, r) => seen.Add("PART " + c + " " + n);
            // The constructor returns only after registration and after every listed channel is
            // joined, so anything the peer sends afterwards reaches those channels. Until gets
            // this peer, so its Poll runs while waiting.
            irc.Connect("127.0.0.1", ChatServer.Port, nick);
            SocialTests.Until(() => irc.IsRegistered, this);
            foreach (string c in channels) irc.Join(c);
            SocialTests.Until(() => channels.All(irc.IsInChannel), this);
        }

        public void Dispose() => irc.Disconnect();
    }

    public class SocialTests : IDisposable
    {
        GameServer server;
        readonly List<Peer> peers = new List<Peer>();

        public void Dispose()
        {
            server?.Dispose();
            foreach (Peer p in peers) p.Dispose();
            Host.Reset();
        }

        /// <summary>Runs frames until the condition holds, giving the network real time; the peers take their messages.</summary>
        internal static void Until(Func<bool> done, params Peer[] peers)
        {
            // 500 rounds with a 10 ms sleep each give at least 5 s, plus frame time, before the
            // test fails.
            for (int i = 0; i < 500; i++)
            {
                // Peers poll before the frame, so messages they received can show in their seen
                // list within this same round.
                foreach (Peer p in peers) p.irc.Poll();
                Host.Frame();
                // The condition is checked after the frame, so that frame's work counts; the sleep
                // then gives network traffic real time to arrive.
                if (done()) return;
                Thread.Sleep(10);
            }
            Assert.Fail("timed out");
        }

        GameServer Start(params string[] replies)
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests"));
            // Saved prefs are cleared first, so a preferred channel or member data saved by an
            // earlier test doesn't carry over.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("chatServer", "127.0.0.1");
            // Reading Port here starts the chat server, if needed, before the game starts and
            // reads these prefs.
            PlayerPrefs.SetString("chatPort", ChatServer.Port.ToString());
            server = Play.StartGame(true, replies);
            return server;
        }

        Peer NewPeer(string nick, params string[] channels)
        {
            var p = new Peer(nick, channels);
            peers.Add(p);
            return p;
        }

        const string Bar = "WindowManager/NaviBars/ChatNaviBar/";
        const string Chat = "WindowManager/ChatDialogs/ChatDialog/";

        /// <summary>
        /// Copies the recorded calls while holding a lock on the list, so the asserts that follow
        /// work on a fixed snapshot.
        /// </summary>
        string[] Calls() { lock (server.Calls) return server.Calls.ToArray(); }
        static GameObject Find(string path) => PlayerHost.Player.Find(path);
        static void Tap(string path) => PlayerHost.Player.Tap(path);
        static void Tap(GameObject go) => PlayerHost.Player.Tap(go);
        /// <summary>
        /// Strips rich-text tags such as &lt;color=...&gt;, so texts compare as plain strings; the
        /// friend-count test reads the raw text to see its colour.
        /// </summary>
        static string Text(string path) => System.Text.RegularExpressions.Regex.Replace(GameObject.Find(path).GetComponent<TextMesh>().text, "<[^>]*>", "");
        static string ChatText => Text(Chat + "ScrollField/Content/Text");

        /// <summary>Waits until the game is in the channel: a line the peer says there reaches the group's log.</summary>
        static void InChannel(Peer peer, string channel, ChatRoom.GroupType group)
        {
            ChatRoom room = DatabaseManager.getRuntime().chatRoom;
            Until(() =>
            {
                // The ping is resent every 50th frame rather than once, so a ping sent before the
                // game joined is followed by another; with frameCount at 100, 150 and so on, a new
                // one goes out.
                if (Time.frameCount % 50 == 0) peer.irc.SendMessage(channel, "[Ashpaw] ping");
                // Cast to int, the group picks which log the line must land in; this is how a
                // channel is tied to its tab.
                return room.chatLog[(int)group].text.Contains("[Ashpaw] ping");
            }, peer);
        }

        [Fact]
        public void ChatOpensFromTheNaviBarAndSendsAndReceivesInTheNormalAndCountryTabs()
        {
            Start();
            // The guild channel's name comes from the player's guild id, so the peer joins the
            // same channel the game does.
            string band = "#BAND" + DatabaseManager.getRuntime().guildSummary.id;
            Peer peer = NewPeer("ashpaw", "#CH001", "#NATION1", band);
            InChannel(peer, "#CH001", ChatRoom.GroupType.normal);
            InChannel(peer, "#NATION1", ChatRoom.GroupType.country);
            InChannel(peer, band, ChatRoom.GroupType.band);

            Tap(Bar + "ChatButton");
            Assert.False(Find(Chat.TrimEnd('/')).GetComponent<ChatDialog>().isHiding());
            PlayerHost.Player.Type(Chat + "InputBox", "hello all");
            Tap(Chat + "Confirm");
            // The game prefixes the player's own name in brackets, so the peer sees "[Rockfolk]
            // hello all" in #CH001, the normal tab's channel.
            Until(() => peer.seen.Contains("#CH001 [Rockfolk] hello all"), peer);
            Assert.Contains("[Rockfolk] hello all", ChatText);

            peer.irc.SendMessage("#NATION1", "[Ashpaw] hi nation");
            // The nation line reaches chatLog[1] while the normal tab is still shown, so the shown
            // text lacks it until the country tab is tapped.
            Until(() => DatabaseManager.getRuntime().chatRoom.chatLog[1].text.Contains("hi nation"), peer);
            Assert.DoesNotContain("hi nation", ChatText);
            Tap(Chat + "CountryTab");
            Assert.Contains("[Ashpaw] hi nation", ChatText);
            Assert.DoesNotContain("hello all", ChatText);

            // The player's guild has its own tab and channel.
            Tap(Chat + "BandTab");
            PlayerHost.Player.Type(Chat + "InputBox", "for the guild");
            Tap(Chat + "Confirm");
            Until(() => peer.seen.Contains(band + " [Rockfolk] for the guild"), peer);
            Assert.Contains("[Rockfolk] for the guild", ChatText);
            Assert.DoesNotContain("hi nation", ChatText);

            // Closed, the bar previews the newest line without its sender.
            Tap(Chat + "ButtonCancel");
            Assert.True(Find("WindowManager/ChatDialogs").GetComponent<ChatDialogs>().chatDialog.isHiding());
            peer.irc.SendMessage("#CH001", "[Ashpaw] see you");
            // With the dialog closed, the preview shows the newest line without its bracketed
            // sender.
            Until(() => Text(Bar + "ChatButton/Message") == "see you", peer);
            peer.irc.SendMessage("#CH001", "[Ashpaw]");
            // A line that is only the sender prefix leaves an empty preview.
            Until(() => Text(Bar + "ChatButton/Message") == "", peer);
        }

        const string Friends = "WindowManager/MenuDialogs/FriendDialog/";

        [Fact]
        public void TheMenuBarsMenuLeadsToTheFriendsAndBackToTheVillagersAndOneVillagersStatus()
        {
            Start();
            Tap(UnityEngine.Object.FindObjectOfType<MenuNaviBar>().menuBtn.gameObject);
            Tap("WindowManager/MenuDialogs/MainMenuDialog/FriendButton");
            Host.Frames(10);
            // Opening the friends window through the menu reads the friend list from the server.
            Assert.Contains("FriendAction/readFriendList {}", Calls());
            Assert.Equal(new[] { "Fernhide", "Ashpaw" }, Rows("FriendListPage"));
            Tap(Friends + "ButtonBack");
            Tap("WindowManager/MenuDialogs/MainMenuDialog/PeopleButton");
            Host.Frames(3);
            // Villagers orders by x, so this is the leftmost card.
            People first = Villagers()[0];
            Tap(Card(first.id).Find("EquipBtn").gameObject);
            Host.Frames(3);
            Assert.Equal(first.nickname, Text(Status + "Name"));
            Tap(Status + "ButtonCancel");
            Host.Frames(3);
            // Cancelling the status window returns to the villager list, which stays open.
            Assert.True(WindowManager.getRuntime().menuDialogs.villagerStatusDialog.isHiding());
            Assert.False(WindowManager.getRuntime().menuDialogs.peopleListDialog.isHiding());
        }

        const string Status = "WindowManager/MenuDialogs/VillagerStatusDialog/";

        /// <summary>The friend window, as the main menu's friend button opens it.</summary>
        static void OpenFriends()
        {
            // Opens the friend entry of the menu dialogs directly, without going through the main
            // menu; the ten frames let the server reads complete.
            WindowManager.getRuntime().open("menuDialogs", MenuDialogs.MenuDialogEntry.friend);
            Host.Frames(10);
        }

        /// <summary>The players shown on a friend page, top to bottom.</summary>
        static string[] Rows(string page) =>
            Find(Friends + page + "/ScrollField/Content").GetComponentsInChildren<FriendDisplay>()
                .Where(r => r.transform.localPosition.z < 10).OrderByDescending(r => r.transform.localPosition.y).Select(r => r.friend.name).ToArray();

        static GameObject Row(string page, string name) =>
            Find(Friends + page + "/ScrollField/Content").GetComponentsInChildren<FriendDisplay>().First(r => r.friend.name == name).gameObject;

        /// <summary>
        /// Reads the label of a cloned popup, such as ConfirmDialog(Clone) or YesNoDialog(Clone).
        /// </summary>
        static string Dialog(string name) => Text(name + "(Clone)/Label");

        [Fact]
        public void TheFriendListShowsFriendsByRankAndSendsCloversOnlyToThoseDue()
        {
            Start();
            OpenFriends();
            Assert.Contains("FriendAction/readFriendList {}", Calls());
            Assert.Equal(new[] { "Fernhide", "Ashpaw" }, Rows("FriendListPage"));
            Assert.Equal("2/50", Text(Friends + "FriendListPage/ScrollField/Content/FriendNumber"));

            // Ashpaw was last sent one more than a day ago, Fernhide today.
            Tap(Friends + "FriendListPage/CloverButton");
            Host.Frames(10);
            // Only the friend due a clover is in the call; friend ids are show ids, so Ashpaw
            // appears as 51002.
            Assert.Contains("FriendAction/giveClover {\"friendIds\":[51002]}", Calls());
            Assert.Equal("幸運草已送出", Dialog("ConfirmDialog"));
            Tap("ConfirmDialog(Clone)/OkButton");
            // After the clovers are sent, the clover button is switched off.
            Assert.False(Find(Friends + "FriendListPage/CloverButton").GetComponent<UIButton>().enabled);
        }

        /// <summary>
        /// showId is 50000 + memberId; for example Stonejaw's 1004 gives 51004, the id that the
        /// search and addFriend calls carry. more is pasted inside the object as it is, so it must
        /// begin with a comma.
        /// </summary>
        static string Player(int id, string name, int rank, string more = "") =>
            "{\"memberId\": " + id + ", \"showId\": " + (50000 + id) + ", \"rank\": " + rank + ", \"memberNameInfo\": {\"name\": \"" + name + "\"}" + more + "}";

        /// <summary>Four friends, one met on the social network, against a limit of three friends met in the game; two recommended players.</summary>
        internal static string FullFriendList() => Play.Replies(
            ("FriendAction/readFriendList", "{\"isSuccess\": true, \"data\": {\"gameFriendsUpperLimit\": 3, \"friendList\": [" +
                string.Join(", ", Player(1002, "Ashpaw", 3), Player(1003, "Fernhide", 7), Player(1004, "Stonejaw", 5), Player(1007, "Tidefin", 2, ", \"fbFriend\": true")) + "]}}"),
            ("FriendAction/readRecommend", "{\"isSuccess\": true, \"data\": {\"recommendList\": [" + Player(1005, "Reedtail", 9) + ", " + Player(1006, "Mossfoot", 4) + "]}}"));

        [Fact]
        public void TheFriendListCountsTheGameFriendsAgainstTheLimitReadWithThem()
        {
            // Of the four friends, Tidefin is marked fbFriend, so the game-friend count is 3
            // against the limit of 3 and shows as full.
            Start(FullFriendList());
            OpenFriends();
            // The full count shows in red.
            Assert.Equal("3/3", Text(Friends + "FriendListPage/ScrollField/Content/FriendNumber"));
            Assert.Contains("<color=#bb0016ff>3</color>", Find(Friends + "FriendListPage/ScrollField/Content/FriendNumber").GetComponent<TextMesh>().text);
        }

        [Fact]
        public void EachRecommendedPlayerHasARowOfItsOwnWhoseTapAsksToAddThatPlayer()
        {
            Start(FullFriendList());
            OpenFriends();
            Tap(Friends + "RecommandTab");
            // Each recommended player gets its own row, in the order the server returned them.
            Assert.Equal(new[] { "Reedtail", "Mossfoot" }, Rows("FriendRecommandPage"));
            Tap(Row("FriendRecommandPage", "Mossfoot"));
            Assert.Contains("Mossfoot", Dialog("YesNoDialog"));
        }

        [Fact]
        public void SearchingAPlayerByIdShowsItAboveTheRecommendedAndATapAddsIt()
        {
            Start();
            OpenFriends();
            Assert.Contains("FriendAction/readRecommend {}", Calls());
            Tap(Friends + "RecommandTab");
            // With the default replies, Reedtail is the only recommended player.
            Assert.Equal(new[] { "Reedtail" }, Rows("FriendRecommandPage"));

            Tap(Friends + "FriendRecommandPage/ScrollField/Content/FriendSearch_BG");
            PlayerHost.Player.Type("InputDialog(Clone)/InputBox", "51004");
            Tap("InputDialog(Clone)/YesButton");
            Host.Frames(10);
            Assert.Contains("FriendAction/searchFriend {\"friendId\":51004}", Calls());
            // The found player is put above the recommended ones, not in their place.
            Assert.Equal(new[] { "Stonejaw", "Reedtail" }, Rows("FriendRecommandPage"));

            Tap(Row("FriendRecommandPage", "Stonejaw"));
            Assert.Contains("Stonejaw", Dialog("YesNoDialog"));
            Tap("YesNoDialog(Clone)/YesButton");
            Host.Frames(10);
            Assert.Contains("FriendAction/addFriend {\"friendId\":51004}", Calls());
        }

        [Fact]
        public void AnIdNobodyHasIsReportedNotFound()
        {
            // A successful reply with empty data counts as not found.
            Start(Play.Replies(("FriendAction/searchFriend", "{\"isSuccess\": true, \"data\": {}}")));
            OpenFriends();
            Tap(Friends + "RecommandTab");
            Tap(Friends + "FriendRecommandPage/ScrollField/Content/FriendSearch_BG");
            PlayerHost.Player.Type("InputDialog(Clone)/InputBox", "99");
            Tap("InputDialog(Clone)/YesButton");
            Host.Frames(10);
            Assert.Equal("找不到 ID 99 的玩家", Dialog("ConfirmDialog"));
            // The list of recommended players is left as it was.
            Assert.Equal(new[] { "Reedtail" }, Rows("FriendRecommandPage"));
        }

        [Fact]
        public void AFriendsBubbleDeletesTheFriend()
        {
            Start();
            OpenFriends();
            Tap(Row("FriendListPage", "Ashpaw"));
            Tap(Friends + "FriendListPage/FriendListActions/DeleteFriend");
            Assert.Contains("Ashpaw", Dialog("YesNoDialog"));
            Tap("YesNoDialog(Clone)/YesButton");
            Host.Frames(10);
            string[] calls = Calls();
            Assert.Contains("FriendAction/delFriend {\"friendId\":51002}", calls);
            // After a deletion the friend list is read again, and that read is the last call made.
            Assert.Equal("FriendAction/readFriendList {}", calls.Last());
        }

        [Fact]
        public void LinkingTheSocialNetworkAccountOrInvitingTellsTheServerNothingWhileNotSignedIn()
        {
            Start();
            OpenFriends();
            // While the player is not signed in to the social network, the link button stays
            // usable but makes no updateFB call and opens no dialog.
            Assert.True(Find(Friends + "FriendListPage/FBlinkButton").GetComponent<UIButton>().enabled);
            Tap(Friends + "FriendListPage/FBlinkButton");
            Host.Frames(10);
            Assert.DoesNotContain(Calls(), c => c.StartsWith("FriendAction/updateFB"));
            Assert.True(Find(Friends + "FriendListPage/FBlinkButton").GetComponent<UIButton>().enabled);
            Assert.Null(GameObject.Find("ConfirmDialog(Clone)"));

            // Nor is an invite sent.
            Func<int> friendCalls = () => Calls().Count(c => c.StartsWith("FriendAction/"));
            // Counts every FriendAction call before and after the invite tap, so any friend call
            // at all would fail the test.
            int before = friendCalls();
            Tap(Friends + "RecommandTab");
            Tap(Friends + "FriendRecommandPage/FBinviteButton");
            Host.Frames(10);
            Assert.Equal(before, friendCalls());
        }

        /// <summary>Runs one of the game's server calls to its end.</summary>
        static void Run(System.Collections.IEnumerator call)
        {
            Play.Flow flow = Play.Start(call);
            // Steps up to 60 frames; a call still running after that fails the test.
            for (int i = 0; i < 60 && !flow.done; i++) Host.Frame();
            Assert.True(flow.done);
        }

        [Fact]
        public void FriendRequestsAndCloversAreAnsweredAndAskedFor()
        {
            Start();
            DatabaseManager dbm = DatabaseManager.getRuntime();
            bool? agreed = null;
            // Each Run finishes before the next starts, so the recorded calls come in this order.
            Run(dbm.agreeFriend(51006, true, ok => agreed = ok));
            Run(dbm.convertClover(new[] { 31, 32 }, true));
            Run(dbm.askClover(new long[] { 51002, 51003 }));
            Host.Frames(5);
            Assert.True(agreed);
            Assert.Equal(new[] {
                "FriendAction/agreeFriend {\"friendId\":51006,\"agree\":true}",
                "FriendAction/convertClover {\"messageIds\":[31,32],\"returnClover\":true}",
                "FriendAction/askClover {\"friendIds\":[51002,51003]}" }, Calls().Where(c => c.StartsWith("FriendAction/")));
        }

        [Fact]
        public void AFailedAgreementIsReportedToTheCaller()
        {
            // A failed reply makes agreeFriend hand false to its callback instead of leaving it
            // unset.
            Start(Play.Replies(("FriendAction/agreeFriend", "{\"isSuccess\": false, \"responseType\": {\"type\": 201, \"message\": \"Too many friends\"}}")));
            DatabaseManager dbm = DatabaseManager.getRuntime();
            bool? agreed = null;
            Run(dbm.agreeFriend(51006, true, ok => agreed = ok));
            Assert.False(agreed);
        }

        [Fact]
        public void SharingReadsWhatItGivesAndReportsTheServersAnswer()
        {
            Start();
            DatabaseManager dbm = DatabaseManager.getRuntime();
            Run(dbm.readFBShareInfo());
            FBShareInfoObject gift = Assert.Single(dbm.socialHub.fbShareInfoList);
            // The default reply holds a single share gift, of type 2 and amount 10.
            Assert.Equal((2, 10), (gift.type, gift.amount));
            bool shared = false, recommended = false, linked = false;
            Run(dbm.shareFB(ok => shared = ok));
            Run(dbm.recommandFB(new[] { 4, 5 }, ok => recommended = ok));
            Run(dbm.linkFB(ok => linked = ok));
            Assert.True(shared && recommended && linked);
            // A successful link marks the social hub as linked.
            Assert.True(dbm.socialHub.isFBLinked);
            Assert.Contains("FriendAction/recommandFB {\"item\":[4,5]}", Calls());
        }

        [Fact]
        public void TheChannelIsSwitchedByNumberAndTheChatOptionsAreKeptWithTheMemberData()
        {
            Start();
            Peer old = NewPeer("ashpaw", "#CH001");
            InChannel(old, "#CH001", ChatRoom.GroupType.normal);
            Tap(Bar + "ChatButton");
            Tap(Chat + "ChannelButton");
            PlayerHost.Player.Type("InputDialog(Clone)/InputBox", "7");
            // Channel 7 becomes "#CH007", padded to three digits, and the label shows "007".
            Tap("InputDialog(Clone)/YesButton");
            // The game leaving its old channel is seen as a PART by the peer that stays in #CH001.
            Until(() => old.seen.Any(x => x.StartsWith("PART #CH001 p")), old);
            Assert.Equal("007", Text(Chat + "ChannelButton/Label"));

            // Others coming in are told, until the player hides it.
            NewPeer("fernhide", "#CH007");
            // All peers are polled, so every open connection keeps being serviced while waiting
            // for the join notice.
            Until(() => ChatText.Contains("fernhide 加入了頻道"), peers.ToArray());
            Tap(Chat + "OptionButton");
            Tap(Chat + "ChatOptionBubble/HideJoinLeaveSwitch");
            // The check sprite turns on with the switch.
            Assert.True(Find(Chat + "ChatOptionBubble/HideJoinLeaveSwitch/Check").GetComponent<SpriteRenderer>().enabled);
            Tap(Chat + "ChatOptionBubble/CancelBtn");
            Peer late = NewPeer("reedtail", "#CH007");
            late.irc.SendMessage("#CH007", "[Reedtail] hi");
            // Waiting for Reedtail's message, which comes after the join, ensures a join notice
            // would already have shown if it were not hidden.
            Until(() => ChatText.Contains("[Reedtail] hi"), peers.ToArray());
            Assert.DoesNotContain("reedtail 加入了頻道", ChatText);

            Tap(Chat + "ButtonCancel");
            DatabaseManager dbm = DatabaseManager.getRuntime();
            // The chosen channel and the option are both checked after the dialog closes.
            Assert.Equal(("#CH007", true), (dbm.preferredChannelName, dbm.hideJoinLeaveMessage));
            // Both are saved in the member data under the player's member id, 1001.
            string saved = PlayerPrefs.GetString("memberData_1001", "");
            Assert.Contains("\"preferredChannelName\":\"#CH007\"", saved);
            Assert.Contains("\"hideJoinLeaveMessage\":true", saved);
        }

        const string People = "WindowManager/MenuDialogs/PeopleListDialog/";

        /// <summary>The villagers of the list, left to right.</summary>
        static People[] Villagers() =>
            Find(People + "ScrollField/Content").GetComponentsInChildren<PeopleListDisplay>(true)
                .OrderBy(d => d.transform.localPosition.x).Select(d => d.people).ToArray();

        /// <summary>
        /// Without true, only active cards are searched, so the villager's card must be in view.
        /// </summary>
        static Transform Card(int id) =>
            Find(People + "ScrollField/Content").GetComponentsInChildren<PeopleListDisplay>().First(d => d.people.id == id)
                .peopleInfo.transform.Find("Complete");

        /// <summary>
        /// Pairs each value with the next and needs every pair non-increasing; for example [3, 3,
        /// 1] gives (3, 3) and (3, 1) and is true. An empty or one-item list is true.
        /// </summary>
        static bool Descending(IEnumerable<int> xs) => xs.Zip(xs.Skip(1), (a, b) => a >= b).All(x => x);

        [Fact]
        public void TheVillagerListSortsByProfessionRankOrStaminaAndRefillsAVillager()
        {
            Start();
            WindowManager.getRuntime().open("menuDialogs", MenuDialogs.MenuDialogEntry.peopleList);
            Host.Frames(3);
            Assert.Equal(DatabaseManager.getRuntime().tribeInfo.people.Count, Villagers().Length);
            // The list opens sorted by profession; each tap of the sort button moves on, first to
            // rank and then to stamina.
            Assert.True(Descending(Villagers().Select(p => (int)p.profession)));
            Tap(People + "SortButton");
            Assert.True(Descending(Villagers().Select(p => (int)p.rank)));
            Tap(People + "SortButton");
            Assert.Equal("依體力排序", Text(People + "SortButton/Label"));
            Assert.True(Descending(Villagers().Select(p => p.stamina)));

            // The most tired villager in view: her refill costs honey and shows her full.
            People tired = Find(People + "ScrollField/Content").GetComponentsInChildren<PeopleListDisplay>().Select(d => d.people).OrderBy(p => p.stamina).First();
            // The chosen villager must be below full stamina, or the refill would show nothing
            // new.
            Assert.True(tired.stamina < tired.maxStamina);
            int honey = DatabaseManager.getRuntime().tribeInfo.honey;
            Tap(Card(tired.id).Find("AddStaminaBtn").gameObject);
            Tap("YesNoDialog(Clone)/YesButton");
            Host.Frames(10);
            Assert.Contains("PeopleAction/peopleFullStamina {\"peopleIds\":[" + tired.id + "]}", Calls());
            Assert.Contains("100/100", Card(tired.id).Find("PeopleInfo/Stamina").GetComponent<TextMesh>().text);
            // Honey drops by exactly the full-stamina cost.
            Assert.Equal(honey - DatabaseManager.getRuntime().peopleFullStaminaHoneyCost, DatabaseManager.getRuntime().tribeInfo.honey);

            // Locating a villager walking in the village leaves the menu for the village.
            // One whose card is in view: cards out of the field are switched off.
            var shown = Find(People + "ScrollField/Content").GetComponentsInChildren<PeopleListDisplay>().Select(d => d.people.id).ToList();
            // Skips UI figures and villagers without data, and keeps only those whose card is
            // active.
            Func<Villager, bool> walking = v => !v.isForUI && v.data != null && shown.Contains(v.data.id);
            // No peers are passed; this waits for a figure to appear in the village.
            Until(() => UnityEngine.Object.FindObjectsOfType<Villager>().Any(walking));
            Villager figure = UnityEngine.Object.FindObjectsOfType<Villager>().First(walking);
            Tap(Card(figure.data.id).Find("FunctionBtn").gameObject);
            Host.Frames(3);
            // Locating closes the villager list and leaves no menu window showing.
            Assert.True(WindowManager.getRuntime().menuDialogs.peopleListDialog.isHiding());
            Assert.False(WindowManager.getRuntime().isShowing());
        }
    }
}
