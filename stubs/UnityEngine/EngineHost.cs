// The host's side of the engine stand-in (not Unity API): it steps frames, sets input, clicks GUI controls by
// their text, builds prefabs outside the scene, names layers and sets the data folder. The start
// (example/) and the tests drive the game through it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Every line that Debug wrote since the last Reset.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Exceptions that scripts threw (the engine logs them and goes on, as Unity does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Whether log lines are also printed to the console.</summary>
        public static bool Echo;

        internal static void Write(string line)
        {
            Log.Add(line);
            if (Echo) Console.WriteLine("[" + Time.time.ToString("0.00") + "] " + line);
        }

        /// <summary>Ends every object and starts a new, empty scene at time 0; PlayerPrefs are read again from the data folder.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Physics.Reset();
            Time.sTime = Time.sRealtime = 0f;
            Time.sFrameCount = 0;
            Time.sTimeScale = 1f;
            Random.seed = 12345;
            Input.Clear();
            SetScreenSize(1024, 768);
            GUI.sClicks.Clear();
            GUI.sClickedCount = 0;
            GUI.sTyping.Clear();
            GUI.sNextEvent = null;
            Resources.sUnloadCalls = 0;
            Application.sQuitCalled = false;
            Application.sOpenedUrls.Clear();
            Social.sProgress.Clear();
            Application.sPlatform = RuntimePlatform.WindowsPlayer;
            LayerMask.ResetNames();
            Log.Clear();
            Exceptions.Clear();
            PlayerPrefs.Load();
            FingerGestures.GlobalTouchFilter = null;
        }

        /// <summary>Plays one frame.</summary>
        public static void Step() { Engine.Frame(); }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        /// <summary>Plays frames for the given game seconds.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-5f) Engine.Frame();
        }

        /// <summary>Plays frames until the condition holds or the seconds pass; answers whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                if (Time.time >= end - 1e-5f) return false;
                Engine.Frame();
            }
            return true;
        }

        /// <summary>Builds a prefab: objects made inside build stay outside the scene until they are instantiated.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            Engine.sPrefabDepth++;
            try
            {
                GameObject go = new GameObject(name);
                if (build != null) build(go);
                return go;
            }
            finally
            {
                Engine.sPrefabDepth--;
            }
        }

        public static void DefineLayer(int layer, string name) { LayerMask.sNames[layer] = name; }

        /// <summary>Names a nav mesh layer of the scene (e.g. a "door_layer..." layer), for NavMesh.GetNavMeshLayerFromName.</summary>
        public static void DefineNavMeshLayer(int layer, string name) { NavMesh.sLayers[name] = layer; }

        public static string DataFolder
        {
            get { return Application.sDataPath; }
            set { Application.sDataPath = value; }
        }

        public static RuntimePlatform Platform
        {
            get { return Application.sPlatform; }
            set { Application.sPlatform = value; }
        }

        public static string LevelName
        {
            get { return Application.sLevelName; }
            set { Application.sLevelName = value; }
        }

        public static bool QuitCalled { get { return Application.sQuitCalled; } }
        public static IList<string> OpenedUrls { get { return Application.sOpenedUrls; } }
        /// <summary>The highest progress (0 to 100) that the platform took for this achievement; 0 when none.</summary>
        public static double AchievementProgress(string id)
        {
            double progress;
            return Social.sProgress.TryGetValue(id, out progress) ? progress : 0;
        }

        public static int UnloadUnusedAssetsCalls { get { return Resources.sUnloadCalls; } }

        public static void SetScreenSize(int width, int height)
        {
            Screen.sWidth = width;
            Screen.sHeight = height;
        }

        // ---- input: a press is seen as "down" in the next frame and as held until released ----

        public static void PressKey(KeyCode key)
        {
            if (Input.sHeld.Add(key)) Input.sDown.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            if (Input.sHeld.Remove(key)) Input.sUp.Add(key);
        }

        /// <summary>Presses the key, plays one frame and releases it.</summary>
        public static void TapKey(KeyCode key)
        {
            PressKey(key);
            Step();
            ReleaseKey(key);
        }

        public static void PressButton(string name)
        {
            if (Input.sButtonsHeld.Add(name)) Input.sButtonsDown.Add(name);
        }

        public static void ReleaseButton(string name)
        {
            if (Input.sButtonsHeld.Remove(name)) Input.sButtonsUp.Add(name);
        }

        public static void SetAxis(string name, float value) { Input.sAxes[name] = value; }

        public static void SetMousePosition(Vector3 position) { Input.sMousePosition = position; }

        public static void PressMouse(int button) { PressKey(KeyCode.Mouse0 + button); }
        public static void ReleaseMouse(int button) { ReleaseKey(KeyCode.Mouse0 + button); }

        /// <summary>Sends a key event to the next OnGUI pass (Event.current).</summary>
        public static void SendGUIKey(KeyCode key, char character)
        {
            GUI.sNextEvent = new Event { type = EventType.KeyDown, keyCode = key, character = character };
        }

        /// <summary>Clicks the GUI control with this text in the next frame; answers whether a script drew and took it.</summary>
        public static bool ClickGUI(string text)
        {
            GUI.sClicks.Add(text);
            int before = GUI.sClickedCount;
            Step();
            return GUI.sClickedCount > before;
        }

        /// <summary>Clicks, in the next frame, the index-th control (from 0, in drawing order) that has this text.</summary>
        public static bool ClickGUI(string text, int index)
        {
            GUI.sSkips[text] = index;
            return ClickGUI(text);
        }

        /// <summary>Replaces, in the next OnGUI pass, the text of the text field that shows currentText.</summary>
        public static void TypeInGUI(string currentText, string newText) { GUI.sTyping[currentText] = newText; }

        /// <summary>Sends a message to an object as the host does for UI events (OnClick, OnPress...).</summary>
        public static bool Send(GameObject target, string methodName, object value)
        {
            return Engine.Send(target, methodName, value);
        }
    }
}
