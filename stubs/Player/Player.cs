// The host's part, as a console program: it starts the game's boot class on a new root object, runs
// frames on a fixed 30 fps game clock and reads commands from standard input:
//   frames N | wait SECONDS | tap PATH | drag PATH DX DY | type PATH TEXT | screen | quit
// PATH is an object's path in the scene ("Root/Child/..."), or the label of an IMGUI button. A uGUI control
// (button, toggle) takes the tap as a click, an input field or a dropdown (an option's index or text) the typed text.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace PlayerHost
{
    public static class Player
    {
        /// <summary>
        /// Player [--server URL] [--scene NAME]: the game server's address is stored as the "proxy" setting;
        /// a scene's name starts in that scene instead of the game's start.
        /// </summary>
        public static void Main(string[] args)
        {
            string scene = null;
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--server") PlayerPrefs.SetString("proxy", args[++i]);
                else if (args[i] == "--scene") scene = args[++i];
            Start(scene);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                try { Console.Write(Run(line)); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            }
        }

        /// <summary>A new scene with the game's boot class on a root object, as Unity starts the first scene; or the scene named, as built by the game.</summary>
        public static void Start(string scene = null)
        {
            Host.Reset();
            if (scene == null) new GameObject("Boot").AddComponent<Boot>();
            else
            {
                SceneBuilder.register();
                UnityEngine.SceneManagement.SceneManager.LoadSceneNow(scene);
            }
            Host.Frame();
        }

        /// <summary>Runs one command; returns what it prints.</summary>
        public static string Run(string line)
        {
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "": return "";
                case "frames": Host.Frames(int.Parse(arg)); return "";
                case "wait": Host.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return "";
                case "screen": return Screen();
                case "tap": Tap(arg); return "";
                case "drag":
                    {
                        string[] a = arg.Split(' ');
                        Drag(Find(string.Join(" ", a.Take(a.Length - 2))), F(a[a.Length - 2]), F(a[a.Length - 1]));
                        return "";
                    }
                case "type":
                    {
                        int cut = arg.IndexOf(' ');
                        Type(cut < 0 ? arg : arg.Substring(0, cut), cut < 0 ? "" : arg.Substring(cut + 1));
                        return "";
                    }
                default: return "unknown command: " + words[0] + "\n";
            }
        }
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        public static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null) throw new ArgumentException("no active object " + path);
            return go;
        }

        static Vector3 ScreenPointOf(GameObject go)
        {
            Collider2D c = go.GetComponent<Collider2D>();
            return Camera.main.WorldToScreenPoint(c != null ? c.bounds.center : go.transform.position);
        }

        /// <summary>Mouse down over the object's collider, then up, across frames; or an IMGUI button by its label.</summary>
        public static void Tap(string path)
        {
            if (GameObject.Find(path) == null && Host.GuiButtons.Contains(path))
            {
                Host.PendingGuiTap = path;
                Host.Frames(2);
                return;
            }
            Tap(Find(path));
        }

        public static void Tap(GameObject go)
        {
            UnityEngine.UI.Selectable control = go.GetComponent<UnityEngine.UI.Selectable>();
            if (control != null && go.GetComponent<Collider2D>() == null)
            {
                if (control.interactable) control.OnPointerClick();
                Host.Frames(2);
                return;
            }
            Vector3 p = ScreenPointOf(go);
            Input.SetMouse(p, true);
            Host.Frames(2);
            Input.SetMouse(p, false);
            Host.Frames(2);
        }

        /// <summary>Presses over the object, moves by (dx, dy) world units over some frames, and releases.</summary>
        public static void Drag(GameObject go, float dx, float dy, int steps = 10)
        {
            Vector3 p = ScreenPointOf(go);
            Vector3 end = Camera.main.WorldToScreenPoint(Camera.main.ScreenToWorldPoint(p) + new Vector3(dx, dy, 0));
            Input.SetMouse(p, true);
            Host.Frame();
            for (int i = 1; i <= steps; i++)
            {
                Input.SetMouse(Vector3.Lerp(p, end, i / (float)steps), true);
                Host.Frame();
            }
            Input.SetMouse(end, false);
            Host.Frames(2);
        }

        /// <summary>Taps the input box, types the text on the on-screen keyboard and closes it.</summary>
        public static void Type(string path, string text)
        {
            UnityEngine.UI.Selectable control = GameObject.Find(path)?.GetComponent<UnityEngine.UI.Selectable>();
            if (control != null && control.GetComponent<Collider2D>() == null)
            {
                control.Enter(text);
                Host.Frames(2);
                return;
            }
            Tap(path);
            if (TouchScreenKeyboard.Current == null || !TouchScreenKeyboard.Current.active)
                throw new InvalidOperationException("no keyboard opened for " + path);
            TouchScreenKeyboard.Current.Submit(text);
            Host.Frames(2);
        }

        /// <summary>Every active object of the scene with its text, sprite and position; then the IMGUI buttons.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (GameObject root in Host.Roots()) Print(root, 0, sb);
            foreach (string b in Host.GuiButtons) sb.Append("[button] ").Append(b).Append('\n');
            return sb.ToString();
        }

        static void Print(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            Vector3 p = go.transform.position;
            sb.Append(' ', depth * 2).Append(go.name).Append(FormattableString.Invariant($" ({p.x:0.##}, {p.y:0.##}, {p.z:0.##})"));
            TextMesh tm = go.GetComponent<TextMesh>();
            Renderer r = go.GetComponent<Renderer>();
            bool shown = r == null || r.enabled;
            if (tm != null && shown && !string.IsNullOrEmpty(tm.text)) sb.Append(" \"").Append(Regex.Replace(tm.text, "<[^>]*>", "").Replace("\n", "\\n")).Append('"');
            UnityEngine.UI.InputField field = go.GetComponent<UnityEngine.UI.InputField>();
            if (field != null) sb.Append(" \"").Append(field.text).Append('"');
            UnityEngine.UI.Dropdown list = go.GetComponent<UnityEngine.UI.Dropdown>();
            if (list != null && list.value < list.options.Count) sb.Append(" \"").Append(list.options[list.value].text).Append('"');
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            if (sr != null && sr.enabled && sr.sprite != null) sb.Append(" [").Append(sr.sprite.name).Append(']');
            Collider2D c = go.GetComponent<Collider2D>();
            if (c != null && c.enabled) sb.Append(" (touch)");
            sb.Append('\n');
            foreach (Transform child in go.transform) Print(child.gameObject, depth + 1, sb);
        }
    }
}
