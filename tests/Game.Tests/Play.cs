using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Drives the engine stand-in as the player does: frames, touches over objects, a fresh scene per test.</summary>
    public static class Play
    {
        /// <summary>A fresh scene with the camera rig the game's start builds: "CameraPivot", its main camera and Raycaster.</summary>
        public static Camera NewScene()
        {
            Host.Reset();
            var pivot = new GameObject("CameraPivot");
            var camGo = new GameObject("Main Camera") { tag = "MainCamera" };
            camGo.transform.SetParent(pivot.transform, false);
            camGo.transform.localPosition = new Vector3(0, 0, -10);
            Camera cam = camGo.AddComponent<Camera>();
            camGo.AddComponent<Raycaster>();
            pivot.AddComponent<CameraControl>();
            new GameObject("Database").AddComponent<DatabaseManager>();
            return cam;
        }

        /// <summary>
        /// Starts the game server stand-in with the default small world (behind any reply folders given) and the
        /// game pointed at it, on a device with no data unless keepDevice; runs the boot until the village.
        /// </summary>
        public static GameServerStandIn.GameServer StartGame(params string[] replyFolders) => StartGame(false, replyFolders);

        public static GameServerStandIn.GameServer StartGame(bool keepDevice, params string[] replyFolders) => Launch(keepDevice, null, replyFolders);

        /// <summary>As StartGame, but the player starts in the scene named (its --scene).</summary>
        public static GameServerStandIn.GameServer StartScene(string scene, params string[] replyFolders) => Launch(false, scene, replyFolders);

        static GameServerStandIn.GameServer Launch(bool keepDevice, string scene, string[] replyFolders)
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests"));
            if (!keepDevice) PlayerPrefs.DeleteAll();
            var folders = new List<string>(replyFolders) { Path.Combine(AppContext.BaseDirectory, "replies") };
            var server = new GameServerStandIn.GameServer(folders, 0, TextWriter.Null);
            PlayerPrefs.SetString("proxy", server.Url);
            PlayerHost.Player.Start(scene);
            Host.Wait(3);
            return server;
        }

        /// <summary>A folder of reply files: (api, reply) pairs.</summary>
        public static string Replies(params (string api, string reply)[] replies)
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-replies-" + Guid.NewGuid().ToString("N"));
            foreach (var (api, reply) in replies)
            {
                string file = Path.Combine(dir, api + ".json");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, reply);
            }
            return dir;
        }

        public static void Tap(GameObject go) => PlayerHost.Player.Tap(go);
        public static void Drag(GameObject go, float dx, float dy) => PlayerHost.Player.Drag(go, dx, dy);

        /// <summary>Runs a coroutine on a helper object; the flow tells when it has ended.</summary>
        public static Flow Start(IEnumerator routine)
        {
            var flow = new Flow();
            new GameObject("TestRunner").AddComponent<Runner>().StartCoroutine(flow.Run(routine));
            return flow;
        }

        public class Flow
        {
            public bool done;
            internal IEnumerator Run(IEnumerator routine) { yield return routine; done = true; }
        }

        public class Runner : MonoBehaviour { }
    }
}
