using System;
using System.Collections;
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
