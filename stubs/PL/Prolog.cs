// Stand-in for the game's logger (PL.Prolog, PL.PrologManager): headless, written for this project.
using UnityEngine;

namespace PL
{
    public enum Levels { Finer, Fine, Debug, Info, Warn, Error }

    public static class PrologManager
    {
        public static void Log(Levels level, object message) { Log(level, message, null, null); }
        public static void Log(Levels level, object message, Object context) { Log(level, message, context, context); }
        public static void Warn(object message) { Log(Levels.Warn, message, null, null); }
        public static void Warn(object message, Object context) { Log(Levels.Warn, message, context, context); }

        // One line "[Level] Name: message"; owner names the line, context goes to the console as Unity's context.
        internal static void Log(Levels level, object message, Object owner, Object context)
        {
            string line = "[" + level + "] " + ((object)owner != null ? owner.name + ": " : "") + message;
            if (level == Levels.Error) UnityEngine.Debug.LogError(line, context);
            else if (level == Levels.Warn) UnityEngine.Debug.LogWarning(line, context);
            else UnityEngine.Debug.Log(line, context);
        }
    }

    public class Prolog
    {
        GameObject mOwner;

        Prolog(GameObject owner) { mOwner = owner; }

        public static Prolog AttachLogger(GameObject owner) { return new Prolog(owner); }

        public void Finer(object message) { Log(Levels.Finer, message); }
        public void Fine(object message) { Log(Levels.Fine, message); }
        public void Debug(object message) { Log(Levels.Debug, message); }
        public void Info(object message) { Log(Levels.Info, message); }
        public void Warn(object message) { Log(Levels.Warn, message); }
        public void Error(object message) { Log(Levels.Error, message); }

        public void Log(Levels level, object message) { PrologManager.Log(level, message, mOwner, mOwner); }
        public void Log(Levels level, object message, Object context) { PrologManager.Log(level, message, mOwner, context); }
    }
}
