// Stand-in for Unity's platform services: Input (set by the host), Screen, Application, Debug (to
// stdout), PlayerPrefs (kept in a file) and the on-screen keyboard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxEditor, IPhonePlayer, Android, LinuxPlayer }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None, Escape, Return, Space, Backspace, Mouse0, Mouse1 }
    public enum SystemLanguage { Chinese, ChineseTraditional, ChineseSimplified, Japanese, English, Korean, Thai, Unknown }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { ARGB32, RGBA32, RGB24, Alpha8 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public int tapCount;
        public float pressure, maximumPossiblePressure;
    }

    public static class Input
    {
        static bool down, wasDown, nextDown;
        static Vector3 nextPosition;
        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; }
        public static bool touchPressureSupported => false;
        /// <summary>
        /// touchCount comes from the mouse in this stub: it is 1 while button 0 is held (as of the
        /// last BeginFrame) and 0 otherwise, so there is never more than one touch.
        /// </summary>
        public static int touchCount => down ? 1 : 0;
        /// <summary>
        /// The index is ignored here, unlike Unity, which throws for an index outside the touches.
        /// The phase is only ever Began or Moved, never Stationary, Ended or Canceled.
        /// </summary>
        public static Touch GetTouch(int i) => new Touch { position = mousePosition, phase = !wasDown ? TouchPhase.Began : TouchPhase.Moved, tapCount = 1, pressure = 1f, maximumPossiblePressure = 1f };
        public static Touch[] touches => touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) };

        /// <summary>The host's side: where the mouse is and whether its button is held, from the next frame on.</summary>
        public static void SetMouse(Vector3 position, bool pressed) { nextPosition = position; nextDown = pressed; }
        internal static void BeginFrame() { wasDown = down; down = nextDown; mousePosition = nextPosition; }
        internal static void Reset() { down = wasDown = nextDown = false; mousePosition = nextPosition = Vector3.zero; }

        public static bool GetMouseButton(int b) => b == 0 && down;
        public static bool GetMouseButtonDown(int b) => b == 0 && down && !wasDown;
        public static bool GetMouseButtonUp(int b) => b == 0 && !down && wasDown;
        /// <summary>
        /// Key queries are always false in this stub, and GetAxis always gives 0, even for an axis
        /// name that Unity would reject with an exception.
        /// </summary>
        public static bool GetKey(KeyCode k) => false;
        public static bool GetKeyDown(KeyCode k) => false;
        public static bool GetKeyUp(KeyCode k) => false;
        public static float GetAxis(string name) => 0f;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1136;
        public static int height { get; set; } = 640;
        public static float dpi => 326f;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }
    }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = 30;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isPlaying => true;
        public static string version { get; set; } = "1.0.0";
        public static string identifier => "game";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.ChineseTraditional;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Both data paths are the same folder, from GAME_DATA_DIR or a game-data folder under the
        /// temp path, and reading either creates that folder. Unity gives two separate folders.
        /// </summary>
        public static string persistentDataPath => DataFolder();
        public static string temporaryCachePath => DataFolder();
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static readonly List<string> OpenedUrls = new List<string>();
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        public static bool Quitting { get; private set; }
        /// <summary>
        /// Quit only sets Quitting here; nothing stops.
        /// </summary>
        public static void Quit() { Quitting = true; }
        public static event Action<string, string, LogType> logMessageReceived;
        /// <summary>
        /// Listeners always get an empty stack trace.
        /// </summary>
        internal static void Log(string c, LogType t) => logMessageReceived?.Invoke(c, "", t);
        static string DataFolder()
        {
            string d = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "game-data");
            Directory.CreateDirectory(d);
            return d;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        static void Write(string kind, object m, LogType t)
        {
            string s = m?.ToString() ?? "Null";
            Console.WriteLine(kind + s);
            Application.Log(s, t);
        }
        public static void Log(object m) => Write("", m, LogType.Log);
        public static void Log(object m, Object context) => Log(m);
        public static void LogFormat(string f, params object[] a) => Log(string.Format(f, a));
        public static void LogWarning(object m) => Write("warning: ", m, LogType.Warning);
        public static void LogWarning(object m, Object context) => LogWarning(m);
        public static void LogWarningFormat(string f, params object[] a) => LogWarning(string.Format(f, a));
        public static void LogError(object m) => Write("error: ", m, LogType.Error);
        public static void LogError(object m, Object context) => LogError(m);
        public static void LogErrorFormat(string f, params object[] a) => LogError(string.Format(f, a));
        public static void LogException(Exception e) => Write("exception: ", e, LogType.Exception);
        /// <summary>
        /// A failed assert is logged as LogType.Error in this stub, where Unity logs it as
        /// LogType.Assert.
        /// </summary>
        public static void Assert(bool c) { if (!c) LogError("Assertion failed"); }
        public static void Assert(bool c, object m) { if (!c) LogError("Assertion failed: " + m); }
        public static void DrawLine(Vector3 a, Vector3 b, Color c = default, float d = 0f) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c = default, float d = 0f) { }
        public static void Break() { }
    }

    /// <summary>Key-value settings kept in a file of the data folder (GAME_DATA_DIR).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                    }
                return values;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
        /// <summary>Forgets what was read, so the next call reads the file again.</summary>
        public static void Reload() { values = null; }
        public static bool HasKey(string k) => Values.ContainsKey(k);
        public static string GetString(string k, string d = "") => Values.TryGetValue(k, out string v) ? v : d;
        /// <summary>
        /// Every value is stored as text here, so GetInt and GetFloat also read a number that was
        /// saved with SetString, and GetFloat reads a value from SetInt.
        /// </summary>
        public static int GetInt(string k, int d = 0) => Values.TryGetValue(k, out string v) && int.TryParse(v, out int i) ? i : d;
        public static float GetFloat(string k, float d = 0f) => Values.TryGetValue(k, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : d;
        /// <summary>
        /// Each change rewrites the whole file at once, rather than waiting for Save or quit as
        /// Unity does.
        /// </summary>
        public static void SetString(string k, string v) { Values[k] = v; Save(); }
        public static void SetInt(string k, int v) => SetString(k, v.ToString());
        public static void SetFloat(string k, float v) => SetString(k, v.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void DeleteKey(string k) { Values.Remove(k); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() => File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    /// <summary>The on-screen keyboard; the host types into the one that is open (the player's `type`).</summary>
    public class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
        public static TouchScreenKeyboard Current { get; private set; }
        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get; private set; }
        public bool wasCanceled { get; private set; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string placeholder = "")
            => Current = new TouchScreenKeyboard { text = text, active = true };
        /// <summary>The host's side: types the text and closes the keyboard as done.</summary>
        public void Submit(string typed) { text = typed; done = true; active = false; }
        public void Cancel() { wasCanceled = true; active = false; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "headless-device";
        public static string deviceModel => "headless";
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int systemMemorySize => 4096;
    }
}
