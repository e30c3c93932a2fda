// Stand-in for the Unity engine (Application, RuntimePlatform, PlayerPrefs, Resources): headless, written for this project.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public static class Application
    {
        internal static RuntimePlatform sPlatform = RuntimePlatform.WindowsPlayer;
        internal static string sDataPath = Path.Combine(Path.GetTempPath(), "undo-data");
        internal static string sLevelName = "";
        internal static bool sQuitCalled;
        internal static readonly List<string> sOpenedUrls = new List<string>();

        public static RuntimePlatform platform { get { return sPlatform; } }
        /// <summary>
        /// Always true in this stub, unlike Unity, where it is false when the code runs in the
        /// editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always false in this stub, unlike Unity, which gives true when running inside the
        /// editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static string loadedLevelName { get { return sLevelName; } }
        /// <summary>
        /// This stub always uses one fixed folder under the system temp path, set in sDataPath.
        /// Unity instead picks a folder per platform and per product.
        /// </summary>
        public static string persistentDataPath { get { return sDataPath; } }
        public static void Quit()
        {
            sQuitCalled = true;
            Engine.Quit();
        }
        /// <summary>
        /// This stub only records the URL in sOpenedUrls and opens nothing, unlike Unity, which
        /// hands the URL to the system browser or handler.
        /// </summary>
        public static void OpenURL(string url) { sOpenedUrls.Add(url); }
    }

    /// <summary>Kept in memory; Save writes them to PlayerPrefs.txt in the data folder, read again at the next start.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            sValues.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split(new char[] { '\t' }, 3);
                if (parts.Length < 3) continue;
                string key = System.Uri.UnescapeDataString(parts[1]), text = System.Uri.UnescapeDataString(parts[2]);
                if (parts[0] == "i") sValues[key] = int.Parse(text, CultureInfo.InvariantCulture);
                else if (parts[0] == "f") sValues[key] = float.Parse(text, CultureInfo.InvariantCulture);
                else sValues[key] = text;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> p in sValues)
            {
                string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string text = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                lines.Add(kind + "\t" + System.Uri.EscapeDataString(p.Key) + "\t" + System.Uri.EscapeDataString(text));
            }
            File.WriteAllLines(FilePath, lines);
        }

        public static bool HasKey(string key) { return sValues.ContainsKey(key); }
        public static void DeleteKey(string key) { sValues.Remove(key); }
        public static void SetInt(string key, int value) { sValues[key] = value; }
        public static void SetFloat(string key, float value) { sValues[key] = value; }
        public static void SetString(string key, string value) { sValues[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return sValues.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return sValues.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return sValues.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
    }

    public static class Resources
    {
        internal static int sUnloadCalls;

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded in this stub: it only counts the call, unlike Unity, which frees
            // assets that nothing references.
            sUnloadCalls++;
            return new AsyncOperation();
        }
    }
}
