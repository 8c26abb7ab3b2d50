// Stand-in for Unity's immediate-mode GUI (as called in OnGUI) and for the uGUI controls that src/ names.
// Nothing is drawn: GUI buttons are listed on Host.GuiButtons, and the host presses one by its label.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// GUI.Press handles every GUI and GUILayout button: each call adds the label to
    /// Host.GuiButtons, and only a call whose label equals Host.PendingGuiTap returns true,
    /// clearing it so that a tap is used once. The uGUI controls take input through OnPointerClick
    /// and Enter, which invoke the listeners added to their events.
    /// </summary>
    public class GUIStyle
    {
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap, richText;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyle() { }
        /// <summary>
        /// Only fontSize and alignment are copied here, whereas Unity's copy constructor copies the
        /// whole style, including fontStyle, wordWrap, richText and the normal state.
        /// </summary>
        public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; alignment = other.alignment; } }
        // Like Unity: a style name picks that style of the current skin.
        public static implicit operator GUIStyle(string str)
        {
            GUISkin skin = GUI.skin;
            if (skin != null) {
                if (str == "box") return skin.box;
                if (str == "button") return skin.button;
                if (str == "label") return skin.label;
            }
            return new GUIStyle();
        }
    }
    public class GUIStyleState { public Color textColor = Color.white; public Texture2D background; }
    public class GUIContent { public string text; public GUIContent(string t) { text = t; } }
    public class GUISkin { public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(); }
    public class GUILayoutOption { }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static GUISkin skin { get; set; } = new GUISkin();
        public static int depth { get; set; }
        internal static bool Press(string text)
        {
            Host.GuiButtons.Add(text);
            if (Host.PendingGuiTap == null || Host.PendingGuiTap != text) return false;
            Host.PendingGuiTap = null;
            return true;
        }
        public static bool Button(Rect r, string text) => Press(text);
        public static bool Button(Rect r, string text, GUIStyle s) => Press(text);
        public static void Label(Rect r, string text) { }
        public static void Label(Rect r, string text, GUIStyle s) { }
        public static void Box(Rect r, string text) { }
        public static string TextField(Rect r, string text) => text;
        public static bool Toggle(Rect r, bool v, string text) => v;
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float w) => new GUILayoutOption();
        public static GUILayoutOption Height(float h) => new GUILayoutOption();
        public static GUILayoutOption ExpandWidth(bool e) => new GUILayoutOption();
        public static void Label(string text, params GUILayoutOption[] o) { }
        public static void Label(string text, GUIStyle s, params GUILayoutOption[] o) { }
        public static bool Button(string text, params GUILayoutOption[] o) => GUI.Press(text);
        public static bool Button(string text, GUIStyle s, params GUILayoutOption[] o) => GUI.Press(text);
        public static string TextField(string text, params GUILayoutOption[] o) => text;
        public static bool Toggle(bool v, string text, params GUILayoutOption[] o) => v;
        public static void Space(float p) { }
        public static void FlexibleSpace() { }
        public static void BeginArea(Rect r) { }
        public static void BeginArea(Rect r, GUIStyle s) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] o) { }
        public static void BeginVertical(GUIStyle s, params GUILayoutOption[] o) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] o) { }
        public static void BeginHorizontal(GUIStyle s, params GUILayoutOption[] o) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 p, params GUILayoutOption[] o) => p;
        public static Vector2 BeginScrollView(Vector2 p, GUIStyle s, params GUILayoutOption[] o) => p;
        public static void EndScrollView() { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg);
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction a) => calls.Add(a);
        public void RemoveListener(UnityAction a) => calls.Remove(a);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
    }
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) => calls.Add(a);
        public void RemoveListener(UnityAction<T0> a) => calls.Remove(a);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 v) { foreach (UnityAction<T0> a in calls.ToArray()) a(v); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        /// <summary>
        /// Always false in this stub, whatever the pointer does, whereas Unity reports whether the
        /// pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int id) => false;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    public class Graphic : EventSystems.UIBehaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; public int fontSize; }
    public class Image : Graphic { public Sprite sprite; public float fillAmount = 1f; }
    /// <summary>A control takes a click (the event system's pointer click) and a typed value, as the host gives them.</summary>
    public class Selectable : EventSystems.UIBehaviour
    {
        public bool interactable = true;
        public virtual void OnPointerClick() { }
        public virtual void Enter(string text) { }
    }
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public override void OnPointerClick() => onClick.Invoke();
    }
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        /// <summary>
        /// This is a plain field, so setting isOn from code raises no event, whereas Unity's isOn
        /// setter invokes onValueChanged when the value changes.
        /// </summary>
        public bool isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public override void OnPointerClick() { isOn = !isOn; onValueChanged.Invoke(isOn); }
    }
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public float minValue, maxValue = 1f;
        float _value;
        // Like Unity, only a change is reported.
        public float value { get => _value; set { float v = Mathf.Clamp(value, minValue, maxValue); if (v == _value) return; _value = v; onValueChanged.Invoke(_value); } }
        public SliderEvent onValueChanged = new SliderEvent();
    }
    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public override void Enter(string s) { text = s; onValueChanged.Invoke(s); onEndEdit.Invoke(s); }
    }
    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }
        public class OptionData { public string text; public OptionData() { } public OptionData(string t) { text = t; } }
        public List<OptionData> options = new List<OptionData>();
        /// <summary>
        /// This is a plain field, so setting value raises no event and is not clamped to the
        /// options, whereas Unity's setter does both.
        /// </summary>
        public int value;
        public DropdownEvent onValueChanged = new DropdownEvent();
        public void AddOptions(List<string> o) { foreach (string s in o) options.Add(new OptionData(s)); }
        /// <summary>Picks an option by its index or its text.</summary>
        public override void Enter(string s)
        {
            int i = options.FindIndex(x => x.text == s);
            value = i >= 0 ? i : int.Parse(s);
            onValueChanged.Invoke(value);
        }
        public void ClearOptions() => options.Clear();
    }
}

namespace TMPro
{
    using UnityEngine;
    public enum TextAlignmentOptions { Left, Center, Right, TopLeft, Top, TopRight, BottomLeft, Bottom, BottomRight, Midline, Baseline }
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
        public float fontSize;
        public TextAlignmentOptions alignment;
        public bool richText = true;
        public virtual void SetText(string t) => text = t;
    }
    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }
}
