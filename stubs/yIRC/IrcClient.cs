// Stands in for the yIRC chat client library (namespace yIRC): a small real IRC client (RFC 1459/2812)
// over TCP with System.Net.Sockets. It connects and registers a nick, joins and parts channels, sends
// PRIVMSG and NOTICE, answers PING itself, and hands what the server sends to the game on the game's
// own thread: the reader thread queues the messages, and Poll(), called from an Update, raises the
// events for them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace yIRC
{
    /// <summary>One line from the server: ":prefix COMMAND param param :trailing".</summary>
    public class IrcMessage
    {
        public string Raw { get; private set; }
        public string Prefix { get; private set; } = "";
        public string Command { get; private set; } = "";
        public string[] Params { get; private set; } = new string[0];

        /// <summary>The nick part of the prefix ("nick!user@host").</summary>
        public string Nick
        {
            get
            {
                int bang = Prefix.IndexOf('!');
                return bang < 0 ? Prefix : Prefix.Substring(0, bang);
            }
        }
        /// <summary>The last parameter: the text of a PRIVMSG, the reason of a PART ...</summary>
        public string Trailing => Params.Length > 0 ? Params[Params.Length - 1] : "";

        public static IrcMessage Parse(string line)
        {
            var m = new IrcMessage { Raw = line };
            string rest = line;
            if (rest.StartsWith("@"))
            {
                int sp = rest.IndexOf(' ');
                rest = sp < 0 ? "" : rest.Substring(sp + 1).TrimStart(' ');
            }
            if (rest.StartsWith(":"))
            {
                int sp = rest.IndexOf(' ');
                m.Prefix = sp < 0 ? rest.Substring(1) : rest.Substring(1, sp - 1);
                rest = sp < 0 ? "" : rest.Substring(sp + 1).TrimStart(' ');
            }
            var ps = new List<string>();
            int cmdEnd = rest.IndexOf(' ');
            m.Command = (cmdEnd < 0 ? rest : rest.Substring(0, cmdEnd)).ToUpperInvariant();
            rest = cmdEnd < 0 ? "" : rest.Substring(cmdEnd + 1);
            while (rest.Length > 0)
            {
                if (rest.StartsWith(":")) { ps.Add(rest.Substring(1)); break; }
                int sp = rest.IndexOf(' ');
                if (sp < 0) { ps.Add(rest); break; }
                if (sp > 0) ps.Add(rest.Substring(0, sp));
                rest = rest.Substring(sp + 1);
            }
            m.Params = ps.ToArray();
            return m;
        }

        public override string ToString() => Raw;
    }

    public delegate void IrcMessageHandler(IrcMessage message);
    public delegate void ChannelMessageHandler(string channel, string nick, string text);
    public delegate void PrivateMessageHandler(string nick, string text);
    public delegate void ChannelUserHandler(string channel, string nick);
    public delegate void ChannelPartHandler(string channel, string nick, string reason);
    public delegate void QuitHandler(string nick, string reason);
    public delegate void ConnectionHandler(string info);

    public class IrcClient : IDisposable
    {
        /// <summary>The longest line the protocol allows, CR LF included.</summary>
        public const int MaxLineBytes = 512;

        readonly ConcurrentQueue<IrcMessage> inbox = new ConcurrentQueue<IrcMessage>();
        readonly object writeLock = new object();
        readonly HashSet<string> channels = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        TcpClient tcp;
        StreamWriter writer;
        Thread reader;
        volatile bool connected;
        volatile int generation;
        bool quitting;
        volatile string currentNick;
        int nickRetries;

        public string Host { get; private set; }
        public int Port { get; private set; }
        public string Nick => currentNick;
        public string UserName { get; private set; }
        public string RealName { get; private set; }
        /// <summary>The socket is open.</summary>
        public bool IsConnected => connected;
        /// <summary>The server has welcomed the nick (reply 001); channels can be joined.</summary>
        public bool IsRegistered { get; private set; }
        /// <summary>Channels the server has confirmed this client is in.</summary>
        public IEnumerable<string> Channels => channels.ToArray();
        public bool IsInChannel(string channel) => channels.Contains(channel);

        /// <summary>Every message, before the events below.</summary>
        public event IrcMessageHandler OnRawMessage;
        public event ConnectionHandler OnRegistered;
        public event ConnectionHandler OnDisconnected;
        public event ConnectionHandler OnError;
        public event ChannelMessageHandler OnChannelMessage;
        public event ChannelMessageHandler OnChannelNotice;
        public event PrivateMessageHandler OnPrivateMessage;
        public event ChannelUserHandler OnJoin;
        public event ChannelPartHandler OnPart;
        public event ChannelPartHandler OnKick;
        public event QuitHandler OnQuit;
        public event ChannelMessageHandler OnTopic;
        /// <summary>The nicks of a channel, from the server's names list (353), as they arrive.</summary>
        public event Action<string, string[]> OnNames;

        /// <summary>
        /// Opens the connection in the background and registers the nick. Progress and failure
        /// come through Poll: OnRegistered once the server welcomes the nick, OnDisconnected if the
        /// connection fails or drops. A nick in use is retried with '_' added. Connecting again
        /// drops the previous connection and anything it had not yet handed over.
        /// </summary>
        public void Connect(string host, int port, string nick, string userName = null, string realName = null, string password = null)
        {
            if (string.IsNullOrEmpty(host)) throw new ArgumentException("host is empty");
            if (string.IsNullOrEmpty(nick)) throw new ArgumentException("nick is empty");
            Disconnect();
            Host = host;
            Port = port;
            currentNick = Clean(nick);
            UserName = Clean(userName ?? nick);
            RealName = realName ?? nick;
            nickRetries = 0;
            quitting = false;
            int gen = generation;
            reader = new Thread(() => Run(host, port, password, gen)) { IsBackground = true, Name = "IRC " + host };
            reader.Start();
        }

        /// <summary>The reader of one connection; once a newer connection has started, it hands nothing over.</summary>
        void Run(string host, int port, string password, int gen)
        {
            var client = new TcpClient { NoDelay = true };
            string reason = "closed";
            try
            {
                client.Connect(host, port);
                NetworkStream stream = client.GetStream();
                lock (writeLock)
                {
                    if (gen != generation) return;
                    tcp = client;
                    writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
                    connected = true;
                }
                if (!string.IsNullOrEmpty(password)) Send("PASS " + password);
                Send("NICK " + currentNick);
                Send("USER " + UserName + " 0 * :" + RealName);
                using var lines = new StreamReader(stream, new UTF8Encoding(false));
                string line;
                while (gen == generation && (line = lines.ReadLine()) != null)
                {
                    if (line.Length == 0) continue;
                    IrcMessage m = IrcMessage.Parse(line);
                    // Answered here, so the connection stays up even while nobody polls.
                    if (m.Command == "PING") { Send("PONG :" + m.Trailing); continue; }
                    if (m.Command == "433" && !IsRegistered && nickRetries++ < 5)
                    {
                        currentNick = currentNick + "_";
                        Send("NICK " + currentNick);
                        continue;
                    }
                    Enqueue(gen, m);
                }
                reason = "connection closed by server";
            }
            catch (Exception e) when (e is SocketException || e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                reason = e.Message;
            }
            finally
            {
                lock (writeLock)
                {
                    if (gen == generation)
                    {
                        connected = false;
                        writer = null;
                        tcp = null;
                    }
                }
                try { client.Close(); } catch (SocketException) { }
                Enqueue(gen, IrcMessage.Parse("CLOSED :" + reason));
            }
        }

        void Enqueue(int gen, IrcMessage m)
        {
            if (gen == generation) inbox.Enqueue(m);
        }

        static string Clean(string s) => new string(s.Where(c => c > ' ' && c != ':' && c != ',' && c != '!' && c != '@').ToArray());

        /// <summary>Sends one raw line (without CR LF); false when not connected.</summary>
        public bool SendRaw(string line)
        {
            if (!connected) return false;
            return Send(line);
        }

        bool Send(string line)
        {
            line = line.Replace("\r", " ").Replace("\n", " ");
            lock (writeLock)
            {
                try
                {
                    if (writer == null) return false;
                    writer.WriteLine(line);
                    return true;
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
                {
                    return false;
                }
            }
        }

        public bool Join(string channel, string key = null)
        {
            if (string.IsNullOrEmpty(channel)) return false;
            return SendRaw("JOIN " + channel + (string.IsNullOrEmpty(key) ? "" : " " + key));
        }

        public bool Part(string channel, string reason = null)
        {
            if (string.IsNullOrEmpty(channel)) return false;
            return SendRaw("PART " + channel + (string.IsNullOrEmpty(reason) ? "" : " :" + reason));
        }

        /// <summary>PRIVMSG to a channel or a nick; text longer than a line allows is sent in several lines.</summary>
        public bool SendMessage(string target, string text) => SendText("PRIVMSG", target, text);
        public bool SendNotice(string target, string text) => SendText("NOTICE", target, text);

        bool SendText(string command, string target, string text)
        {
            if (string.IsNullOrEmpty(target) || text == null) return false;
            // The server adds ":nick!user@host " when relaying; keep room for it.
            int room = MaxLineBytes - 2 - (command.Length + target.Length + 3) - 100;
            bool ok = true;
            foreach (string part in Split(text, room)) ok &= SendRaw(command + " " + target + " :" + part);
            return ok;
        }

        static IEnumerable<string> Split(string text, int maxBytes)
        {
            var sb = new StringBuilder();
            int bytes = 0;
            foreach (char c in text.Replace("\r", "").Replace("\n", " "))
            {
                int n = Encoding.UTF8.GetByteCount(c.ToString());
                if (bytes + n > maxBytes && sb.Length > 0) { yield return sb.ToString(); sb.Clear(); bytes = 0; }
                sb.Append(c);
                bytes += n;
            }
            if (sb.Length > 0 || text.Length == 0) yield return sb.ToString();
        }

        public bool ChangeNick(string nick) => SendRaw("NICK " + Clean(nick));

        /// <summary>Says goodbye to the server; the connection closes when it answers.</summary>
        public void Quit(string reason = null)
        {
            quitting = true;
            SendRaw("QUIT" + (string.IsNullOrEmpty(reason) ? "" : " :" + reason));
        }

        /// <summary>Closes the connection at once; what it had not handed over is dropped.</summary>
        public void Disconnect()
        {
            lock (writeLock)
            {
                if (connected && writer != null)
                {
                    try { writer.WriteLine("QUIT"); } catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException) { }
                }
                generation++;
                try { writer?.Dispose(); } catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException) { }
                try { tcp?.Close(); } catch (SocketException) { }
                writer = null;
                tcp = null;
                connected = false;
            }
            while (inbox.TryDequeue(out _)) { }
            IsRegistered = false;
            channels.Clear();
        }

        public void Dispose() => Disconnect();

        /// <summary>Raises the events for everything received since the last call; returns how many messages there were.</summary>
        public int Poll()
        {
            int count = 0;
            while (inbox.TryDequeue(out IrcMessage m))
            {
                count++;
                if (m.Command == "CLOSED")
                {
                    IsRegistered = false;
                    channels.Clear();
                    OnDisconnected?.Invoke(m.Trailing);
                    continue;
                }
                OnRawMessage?.Invoke(m);
                Dispatch(m);
            }
            return count;
        }

        void Dispatch(IrcMessage m)
        {
            bool fromMe = string.Equals(m.Nick, currentNick, StringComparison.OrdinalIgnoreCase);
            string p0 = m.Params.Length > 0 ? m.Params[0] : "";
            switch (m.Command)
            {
                case "001":
                    IsRegistered = true;
                    if (m.Params.Length > 0) currentNick = p0;
                    OnRegistered?.Invoke(m.Trailing);
                    break;
                case "PRIVMSG":
                case "NOTICE":
                    if (IsChannel(p0))
                    {
                        if (m.Command == "PRIVMSG") OnChannelMessage?.Invoke(p0, m.Nick, m.Trailing);
                        else OnChannelNotice?.Invoke(p0, m.Nick, m.Trailing);
                    }
                    else if (m.Command == "PRIVMSG") OnPrivateMessage?.Invoke(m.Nick, m.Trailing);
                    break;
                case "JOIN":
                    if (fromMe) channels.Add(p0);
                    OnJoin?.Invoke(p0, m.Nick);
                    break;
                case "PART":
                    if (fromMe) channels.Remove(p0);
                    OnPart?.Invoke(p0, m.Nick, m.Params.Length > 1 ? m.Trailing : "");
                    break;
                case "KICK":
                {
                    string who = m.Params.Length > 1 ? m.Params[1] : "";
                    if (string.Equals(who, currentNick, StringComparison.OrdinalIgnoreCase)) channels.Remove(p0);
                    OnKick?.Invoke(p0, who, m.Params.Length > 2 ? m.Trailing : "");
                    break;
                }
                case "QUIT":
                    OnQuit?.Invoke(m.Nick, m.Trailing);
                    break;
                case "NICK":
                    if (fromMe) currentNick = m.Trailing;
                    break;
                case "TOPIC":
                    OnTopic?.Invoke(p0, m.Nick, m.Trailing);
                    break;
                case "332":
                    if (m.Params.Length > 2) OnTopic?.Invoke(m.Params[1], "", m.Trailing);
                    break;
                case "353":
                    if (m.Params.Length > 3) OnNames?.Invoke(m.Params[2], m.Trailing.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.TrimStart('@', '+', '%', '~', '&')).ToArray());
                    break;
                case "ERROR":
                    // After a QUIT the server's ERROR is its goodbye, not a failure.
                    if (!quitting) OnError?.Invoke(m.Trailing);
                    break;
                default:
                    // Error replies (4xx, 5xx) other than a nick retried during registration.
                    if (m.Command.Length == 3 && (m.Command[0] == '4' || m.Command[0] == '5') && char.IsDigit(m.Command[1]))
                        OnError?.Invoke(m.Command + " " + string.Join(" ", m.Params.Skip(1)));
                    break;
            }
        }

        public static bool IsChannel(string target) => target.Length > 0 && (target[0] == '#' || target[0] == '&' || target[0] == '+' || target[0] == '!');
    }
}
