// Stand-in for the Behave behaviour-tree runtime (Behave.Runtime): headless, written for this project.
using System;

namespace Behave.Runtime
{
    public enum BehaveResult { Running, Success, Failure }

    public delegate BehaveResult TickForward(Tree sender);
    public delegate void ResetForward(Tree sender);

    public interface IAgent
    {
        BehaveResult Tick(Tree sender);
        void Reset(Tree sender);
        int SelectTopPriority(Tree sender, params int[] ids);
    }

    public static class Core
    {
        // The headless runtime keeps no global state, so there is nothing to set up.
        public static void Init() { }
    }

    public static class Resources
    {
        public static float Time { get { return UnityEngine.Time.time; } }

        public static void LogError(string message) { UnityEngine.Debug.LogError(message); }

        // Removes from forward every handler bound to target.
        public static void ClearDelegate<T>(ref T forward, object target) where T : class
        {
            Delegate current = forward as Delegate;
            if (current == null) return;
            foreach (Delegate d in current.GetInvocationList())
                if (ReferenceEquals(d.Target, target))
                    current = Delegate.Remove(current, d);
            forward = current as T;
        }
    }
}
