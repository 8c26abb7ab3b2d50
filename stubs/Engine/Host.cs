// Stand-in for the engine's player loop: the scene's roots, lifecycle messages, coroutines, deferred
// destroys, mouse messages and the frame clock that the player program and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Frame drives everything in a fixed order: the clock, mouse messages, Start, due Invokes,
    /// Update, coroutines, LateUpdate, camera rendering, OnGUI, end-of-frame coroutines, then
    /// deferred destroys and any pending scene load. Messages are found by reflection and cached by
    /// type, name and parameter limit. Each coroutine keeps a stack of nested enumerators, so inner
    /// ones run inline. Reset empties every shared list and seeds the random numbers, so each run
    /// after it starts from one state.
    /// </summary>
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> p; public WaitUntil(Func<bool> p) { this.p = p; } public override bool keepWaiting => !p(); }
    public sealed class WaitWhile : CustomYieldInstruction { readonly Func<bool> p; public WaitWhile(Func<bool> p) { this.p = p; } public override bool keepWaiting => p(); }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float s) { until = Time.realtimeSinceStartup + s; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool stopped, done, endOfFrame;
        internal float waitUntil;
        internal Coroutine waitingFor;
    }

    public static class Host
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, float at)> timedDestroys = new List<(Object, float)>();
        static readonly List<(MonoBehaviour mb, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static GameObject mouseTarget;
        public const float FrameTime = 1f / 30f;

        /// <summary>Text of IMGUI buttons drawn in the last frame, and a label to press in the next.</summary>
        public static readonly List<string> GuiButtons = new List<string>();
        public static string PendingGuiTap;

        public static IEnumerable<GameObject> Roots() => roots.Where(r => !r.destroyed).ToArray();
        internal static void AddRoot(GameObject g) { if (!roots.Contains(g)) roots.Add(g); }
        internal static void RemoveRoot(GameObject g) => roots.Remove(g);

        /// <summary>Destroys every object of the scene, persistent ones too, and resets the clock and the random numbers: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject g in roots.ToArray()) DestroyNow(g);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); timedDestroys.Clear(); invokes.Clear();
            Time.Reset(); Input.Reset(); GuiButtons.Clear(); PendingGuiTap = null; mouseTarget = null;
            // A fresh start plays the same way every time: the random numbers start from one seed.
            Random.InitState(1);
        }

        /// <summary>Loading a scene destroys every root not kept by DontDestroyOnLoad.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject g in roots.ToArray()) if (!g.persistent) DestroyNow(g);
        }

        internal static MethodInfo FindMethod(Type t, string name, int maxParameters = 1)
        {
            if (methods.TryGetValue((t, name + maxParameters), out MethodInfo m)) return m;
            for (Type x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(mi => mi.Name == name && mi.GetParameters().Count(pi => !pi.IsOptional) <= maxParameters).OrderBy(mi => mi.GetParameters().Length).FirstOrDefault();
            return methods[(t, name + maxParameters)] = m;
        }

        /// <summary>Calls a message on a behaviour; a coroutine-returning message starts as a coroutine.</summary>
        internal static bool Invoke(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            // Parameters after the first take their default values, as a message carries one value at most.
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : ps.Select((pi, i) => i == 0 ? (withArg || !pi.IsOptional ? arg : pi.DefaultValue) : pi.DefaultValue).ToArray();
            object r;
            try { r = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
            if (r is IEnumerator e2) StartCoroutine(mb, e2);
            return true;
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            behaviours.Add(mb);
            Invoke(mb, "Awake", null, false);
            if (mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy) Invoke(mb, "OnEnable", null, false);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in go.SelfAndDescendants().ToArray())
            {
                if (g != go && !g.activeSelfFlag) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (nowActive)
                    {
                        if (!mb.awoken) Awaken(mb);
                        else if (mb.enabledFlag) Invoke(mb, "OnEnable", null, false);
                    }
                    else if (mb.awoken)
                    {
                        if (mb.enabledFlag) Invoke(mb, "OnDisable", null, false);
                        foreach (Coroutine co in mb.coroutines) co.stopped = true;
                    }
                }
            }
        }

        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); co.done = true; return co; }
            owner.coroutines.Add(co);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs a coroutine until it waits; nested enumerators run inline, as Unity does.</summary>
        static void Step(Coroutine co)
        {
            while (true)
            {
                if (co.stopped || co.owner.destroyed) { Finish(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case null: return;
                    case WaitForSeconds w: co.waitUntil = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: co.endOfFrame = true; return;
                    case Coroutine c: if (!c.done) { co.waitingFor = c; return; } continue;
                    case IEnumerator e: co.stack.Push(e); continue;
                    // Any other yielded object, WaitForFixedUpdate among them, resumes in the next
                    // frame's Update pass. Unity resumes WaitForFixedUpdate after a physics step,
                    // which this stub never runs.
                    default: return;
                }
            }
        }
        static void Finish(Coroutine co) { co.done = true; co.stack.Clear(); co.owner.coroutines.Remove(co); coroutines.Remove(co); }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.done) return false;
            if (co.stopped || co.owner.destroyed) return true;
            if (co.endOfFrame != endOfFrame) return false;
            if (co.waitingFor != null) { if (!co.waitingFor.done) return false; co.waitingFor = null; }
            if (co.waitUntil > Time.time) return false;
            return true;
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (Ready(co, endOfFrame)) { co.endOfFrame = false; co.waitUntil = 0; Step(co); }
        }

        internal static void Schedule(MonoBehaviour mb, string m, float t, float repeat) => invokes.Add((mb, m, Time.time + t, repeat));
        internal static void CancelInvoke(MonoBehaviour mb, string m) => invokes.RemoveAll(i => i.mb == mb && (m == null || i.method == m));
        internal static bool IsInvoking(MonoBehaviour mb, string m) => invokes.Any(i => i.mb == mb && i.method == m);

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        internal static void DestroyLater(Object o, float t) => timedDestroys.Add((o, Time.time + t));
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                foreach (GameObject g in go.SelfAndDescendants().Reverse().ToArray())
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c, false);
                    g.destroyed = true;
                }
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (o is Component c) DestroyComponent(c, true);
            else o.destroyed = true;
        }
        static void DestroyComponent(Component c, bool single)
        {
            if (c.destroyed) return;
            // Destroying a Transform alone is silently ignored here, while Unity refuses it with a
            // logged error.
            if (c is Transform && single) return;
            if (c is MonoBehaviour mb)
            {
                if (single && mb.awoken && mb.enabledFlag && mb.gameObject.activeInHierarchy) Invoke(mb, "OnDisable", null, false);
                if (mb.awoken) Invoke(mb, "OnDestroy", null, false);
                foreach (Coroutine co in mb.coroutines) co.stopped = true;
                behaviours.Remove(mb);
                invokes.RemoveAll(i => i.mb == mb);
            }
            c.destroyed = true;
            if (single) c.gameObject.components.Remove(c);
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabledFlag && mb.gameObject.activeInHierarchy;

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            // Every frame lasts exactly FrameTime, and no FixedUpdate or physics step runs. In
            // Unity, frames take real time and FixedUpdate is called in fixedDeltaTime steps.
            Time.Advance(FrameTime);
            Input.BeginFrame();
            DispatchMouse();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && Live(mb)) { mb.started = true; Invoke(mb, "Start", null, false); }
            foreach (var inv in invokes.ToArray())
            {
                if (inv.at > Time.time || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.repeat > 0) invokes.Add((inv.mb, inv.method, inv.at + inv.repeat, inv.repeat));
                if (!inv.mb.destroyed) Invoke(inv.mb, inv.method, null, false);
            }
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && Live(mb)) Invoke(mb, "Update", null, false);
            RunCoroutines(false);
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && Live(mb)) Invoke(mb, "LateUpdate", null, false);
            RenderCameras();
            GuiButtons.Clear();
            // OnGUI runs once per frame here, while Unity calls it several times per frame, once
            // for each GUI event.
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && Live(mb)) Invoke(mb, "OnGUI", null, false);
            PendingGuiTap = null;
            RunCoroutines(true);
            foreach (var td in timedDestroys.ToArray()) if (td.at <= Time.time) { timedDestroys.Remove(td); QueueDestroy(td.obj); }
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            SceneManagement.SceneManager.FinishPendingLoad();
        }

        /// <summary>Each enabled camera "renders": OnRenderImage runs on the behaviours beside it.</summary>
        static void RenderCameras()
        {
            foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            {
                if (!cam.enabled) continue;
                // Each behaviour gets two new screen-sized RenderTextures rather than the camera's
                // rendered image and its target.
                var frame = new object[] { new RenderTexture(Screen.width, Screen.height, 0), new RenderTexture(Screen.width, Screen.height, 0) };
                foreach (Component c in cam.gameObject.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || !mb.started || !Live(mb)) continue;
                    MethodInfo m = FindMethod(mb.GetType(), "OnRenderImage", 2);
                    if (m == null) continue;
                    try { m.Invoke(mb, frame); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
            }
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void Wait(float seconds) => Frames(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));

        /// <summary>OnMouseDown, OnMouseDrag and OnMouseUp to the object whose collider is under the mouse, as Unity sends them.</summary>
        static void DispatchMouse()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Camera cam = Camera.main;
                mouseTarget = null;
                if (cam != null)
                {
                    // Only 2D colliders are hit-tested here, and OnMouseEnter, OnMouseOver,
                    // OnMouseExit and OnMouseUpAsButton are never sent. Unity also tests 3D
                    // colliders and sends those messages.
                    Collider2D hit = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition));
                    if (hit != null) { mouseTarget = hit.gameObject; mouseTarget.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver); }
                }
            }
            else if (Input.GetMouseButton(0) && mouseTarget != null && !mouseTarget.destroyed)
                mouseTarget.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
            if (Input.GetMouseButtonUp(0) && mouseTarget != null)
            {
                GameObject t = mouseTarget; mouseTarget = null;
                if (!t.destroyed) t.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Real time here is the simulated unscaled clock, which only Frame advances, not
        /// wall-clock time as in Unity. As a result, WaitForSecondsRealtime also counts frames.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        internal static float levelLoadTime;
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime; frameCount++;
        }
        internal static void Reset() { time = unscaledTime = deltaTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1f; levelLoadTime = 0; }
    }
}
