// The game server's plain stand-in. It holds no game rules: on 127.0.0.1 it answers each server call
// "Action/api" with the reply file <replies>/Action/api.json (the wire shape DBCommandBase reads), an
// error reply where there is none, and prints each call it gets with its data. In a reply file,
// {{now}}, {{now+N}} and {{now-N}} stand for the server's time in milliseconds since 1970, plus or
// minus N milliseconds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServerStandIn
{
    public class GameServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly List<string> folders;
        readonly TextWriter log;
        readonly Thread thread;
        public readonly List<string> Calls = new List<string>();
        public int Port { get; }
        public string Url => "http://127.0.0.1:" + Port + "/";

        /// <summary>Serves the first folder that has a reply for a call, in the order given.</summary>
        public GameServer(IEnumerable<string> replyFolders, int port = 0, TextWriter log = null)
        {
            folders = new List<string>(replyFolders);
            this.log = log ?? Console.Out;
            Port = port != 0 ? port : FreePort();
            listener.Prefixes.Add(Url);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        static int FreePort()
        {
            var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                string api = ctx.Request.Url.AbsolutePath.Trim('/');
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string data = body;
                try
                {
                    using JsonDocument doc = JsonDocument.Parse(body);
                    if (doc.RootElement.TryGetProperty("data", out JsonElement d)) data = d.GetRawText();
                }
                catch (JsonException) { }
                lock (Calls) Calls.Add(api + " " + data);
                lock (log) log.WriteLine("CALL " + api + " " + data);
                byte[] reply = Encoding.UTF8.GetBytes(Reply(api));
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            }
        }

        string Reply(string api)
        {
            foreach (string folder in folders)
            {
                string file = Path.Combine(folder, api + ".json");
                if (File.Exists(file)) return Now(File.ReadAllText(file));
            }
            return "{\"isSuccess\":false,\"responseType\":{\"type\":998,\"message\":\"no reply for " + api + "\"}}";
        }

        static string Now(string text)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            return Regex.Replace(text, @"\{\{now(?:([+-])(\d+))?\}\}", m =>
                (m.Groups[1].Value == "-" ? now - long.Parse(m.Groups[2].Value) : now + (m.Groups[2].Success ? long.Parse(m.Groups[2].Value) : 0)).ToString());
        }

        public void Dispose() { listener.Stop(); listener.Close(); }

        /// <summary>GameServer [--port N] [--replies FOLDER]...; with no folder, the default small world beside the program.</summary>
        public static void Main(string[] args)
        {
            var folders = new List<string>();
            int port = 8080;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--replies") folders.Add(args[++i]);
            }
            if (folders.Count == 0) folders.Add(Path.Combine(AppContext.BaseDirectory, "replies"));
            using var server = new GameServer(folders, port);
            Console.WriteLine("game server stand-in on " + server.Url + " serving " + string.Join(", ", folders));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
