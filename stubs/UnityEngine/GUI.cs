// Stand-in for the Unity engine (immediate-mode GUI): lays nothing out; a Button or Toggle answers true in the
// OnGUI pass where the host clicked the control with that text, and a text field takes what the host typed.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8,
        Ignore = 11, Used = 12,
        mouseDown = 0, mouseUp = 1, mouseMove = 2, mouseDrag = 3, keyDown = 4, keyUp = 5, scrollWheel = 6, repaint = 7, layout = 8
    }

    public sealed class Event
    {
        internal static Event sCurrent;
        public static Event current { get { return sCurrent; } }

        public EventType type = EventType.Repaint;
        public KeyCode keyCode;
        public char character;
        public Vector2 mousePosition;
        public void Use() { type = EventType.Used; }
    }

    public class GUIStyle
    {
        public string name = "";
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { if (other != null) name = other.name; }
        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public class GUIContent
    {
        public string text = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public static GUIContent none { get { return new GUIContent(); } }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle(), label = new GUIStyle(), button = new GUIStyle(), toggle = new GUIStyle(),
            textField = new GUIStyle(), textArea = new GUIStyle(), window = new GUIStyle();
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        internal static readonly List<string> sClicks = new List<string>();
        internal static readonly Dictionary<string, string> sTyping = new Dictionary<string, string>();
        internal static int sClickedCount;
        internal static readonly Dictionary<string, int> sSkips = new Dictionary<string, int>();   // controls with the text to pass over first
        internal static Event sNextEvent;
        static GUISkin sSkin;
        static string sNextName, sFocused;

        public static GUISkin skin
        {
            get { if (sSkin == null) sSkin = ScriptableObject.CreateInstance<GUISkin>(); return sSkin; }
            set { sSkin = value; }
        }

        public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
        public static bool enabled = true;
        public static int depth;

        internal static void BeginFrame()
        {
            Event.sCurrent = sNextEvent ?? new Event();
            sNextEvent = null;
        }

        internal static void EndFrame()
        {
            sClicks.Clear();
            sSkips.Clear();
            sTyping.Clear();
            Event.sCurrent = null;
        }

        /// <summary>
        /// Unity treats a control as clicked when the mouse is over its rect. This stub ignores
        /// rect and style and matches the control's text against the host's click list. It removes
        /// the entry, so only the first control with that text answers, after passing over as many
        /// as sSkips names for it.
        /// </summary>
        internal static bool Clicked(string text)
        {
            if (text == null || !enabled || !sClicks.Contains(text)) return false;
            int skip;
            if (sSkips.TryGetValue(text, out skip) && skip > 0)
            {
                sSkips[text] = skip - 1;
                return false;
            }
            sClicks.Remove(text);
            sClickedCount++;
            return true;
        }

        internal static string Typed(string text)
        {
            string typed;
            if (text != null && sTyping.TryGetValue(text, out typed))
            {
                sTyping.Remove(text);
                return typed;
            }
            return text;
        }

        public static bool Button(Rect position, string text) { return Clicked(text); }
        public static bool Button(Rect position, GUIContent content) { return Clicked(content.text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(text); }
        public static bool Toggle(Rect position, bool value, string text) { return Clicked(text) ? !value : value; }
        /// <summary>
        /// Label and Box draw nothing in this stub, unlike Unity, which draws them.
        /// </summary>
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, GUIContent content) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static string TextField(Rect position, string text) { return Field(text); }
        public static string TextField(Rect position, string text, GUIStyle style) { return Field(text); }
        /// <summary>
        /// The name is only stored here, and the next text field clears it. FocusControl only
        /// records its name. Neither one steers which field takes typed text, unlike Unity's
        /// keyboard focus.
        /// </summary>
        public static void SetNextControlName(string name) { sNextName = name; }
        public static void FocusControl(string name) { sFocused = name; }

        static string Field(string text)
        {
            sNextName = null;
            return Typed(text);
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// GUILayout here does no layout: its options and groups are ignored, and Height and
        /// MinHeight return empty options.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Clicked(content.text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Clicked(text) ? !value : value; }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text) ? !value : value; }
        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Typed(text); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Typed(text); }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { }
        public static void EndArea() { }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }
    }
}
