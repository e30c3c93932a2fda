// Stand-in for the Unity engine (Input, Screen, KeyCode): the host sets keys, buttons, axes and the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> sHeld = new HashSet<KeyCode>(), sDown = new HashSet<KeyCode>(), sUp = new HashSet<KeyCode>();
        internal static readonly HashSet<string> sButtonsHeld = new HashSet<string>(), sButtonsDown = new HashSet<string>(), sButtonsUp = new HashSet<string>();
        internal static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();
        internal static Vector3 sMousePosition;

        internal static void EndFrame()
        {
            sDown.Clear();
            sUp.Clear();
            sButtonsDown.Clear();
            sButtonsUp.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            sHeld.Clear();
            sButtonsHeld.Clear();
            sAxes.Clear();
            sMousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) { return sHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }
        public static bool anyKeyDown { get { return sDown.Count > 0 || sButtonsDown.Count > 0; } }

        public static bool GetMouseButton(int button) { return sHeld.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return sDown.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return sUp.Contains(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get { return sMousePosition; } }
        /// <summary>
        /// A button name the host has not set gives false in this stub, whereas Unity throws an
        /// ArgumentException for a button not defined in the Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return sButtonsDown.Contains(buttonName); }

        /// <summary>
        /// An axis the host has not set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return sAxes.TryGetValue(axisName, out v) ? v : 0f;
        }
    }

    public static class Screen
    {
        internal static int sWidth = 1024, sHeight = 768;
        public static int width { get { return sWidth; } }
        public static int height { get { return sHeight; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
