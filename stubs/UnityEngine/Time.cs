// Stand-in for the Unity engine (UnityEngine.Time): time advances by the host's fixed frame step.
namespace UnityEngine
{
    public static class Time
    {
        internal static float sTime, sDeltaTime, sRealtime, sFrameStep = 0.02f, sTimeScale = 1f;
        internal static int sFrameCount;

        public static float time { get { return sTime; } }
        public static float deltaTime { get { return sDeltaTime; } }
        public static int frameCount { get { return sFrameCount; } }

        public static float timeScale
        {
            get { return sTimeScale; }
            set { sTimeScale = value; }
        }
    }
}
