// Stand-in for the Unity engine (UnityEngine.Social): headless, written for this project. It signs in to no
// platform; reported progress is kept per achievement id for the host to read, and the platform screens are only
// counted as asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>The highest progress reported per achievement id (0 to 100), as a platform keeps it.</summary>
        internal static readonly Dictionary<string, double> sProgress = new Dictionary<string, double>();
        internal static int sAchievementsUIShown, sLeaderboardUIShown;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                double old;
                if (!sProgress.TryGetValue(achievementID, out old) || progress > old) sProgress[achievementID] = progress;
            }
            if (callback != null) callback(ok);
        }

        public static void ShowAchievementsUI() { sAchievementsUIShown++; }

        public static void ShowLeaderboardUI() { sLeaderboardUIShown++; }
    }
}
