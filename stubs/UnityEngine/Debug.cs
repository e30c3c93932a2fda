// Stand-in for the Unity engine (UnityEngine.Debug): lines go to the console and to EngineHost.Log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object message, Object context)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            EngineHost.Write(line);
        }

        public static void Log(object message) { Write("", message, null); }
        public static void Log(object message, Object context) { Write("", message, context); }
        public static void LogWarning(object message) { Write("Warning: ", message, null); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message, context); }
        public static void LogError(object message) { Write("Error: ", message, null); }
        public static void LogError(object message, Object context) { Write("Error: ", message, context); }

        public static void LogException(Exception exception)
        {
            EngineHost.Exceptions.Add(exception);
            Write("Exception: ", exception, null);
        }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }
}
