// Stand-in for Steamworks.SteamUserStats (Facepunch.Steamworks): stats and achievements kept for the run.
using System;
using System.Collections.Generic;
using Steamworks.Data;

namespace Steamworks
{
    public static class SteamUserStats
    {
        internal static readonly Dictionary<string, DateTime?> s_achievements = new Dictionary<string, DateTime?>();
        private static readonly List<string> s_order = new List<string>();
        private static readonly Dictionary<string, double> s_stats = new Dictionary<string, double>();

        public static int StoreCount { get; private set; }
        public static readonly List<string> ProgressShown = new List<string>();

        // The achievements the stand-in server knows: every one triggered or cleared this run.
        public static IEnumerable<Achievement> Achievements
        {
            get
            {
                List<Achievement> all = new List<Achievement>();
                foreach (string name in s_order) all.Add(new Achievement(name));
                return all;
            }
        }

        internal static bool SetAchievement(string name, bool unlocked)
        {
            if (!SteamClient.IsValid) return false;
            if (!s_achievements.ContainsKey(name)) s_order.Add(name);
            DateTime? old;
            s_achievements.TryGetValue(name, out old);
            s_achievements[name] = unlocked ? (old ?? DateTime.Now) : (DateTime?)null;
            return true;
        }

        public static bool AddStat(string name, int amount) => AddStat(name, (double)amount);
        public static bool AddStat(string name, float amount) => AddStat(name, (double)amount);

        /// <summary>
        /// Any name is accepted and starts at zero here, whereas Steam keeps only the stats defined
        /// for the app.
        /// </summary>
        private static bool AddStat(string name, double amount)
        {
            if (!SteamClient.IsValid) return false;
            double value;
            s_stats.TryGetValue(name, out value);
            s_stats[name] = value + amount;
            return true;
        }

        public static int GetStatInt(string name)
        {
            double value;
            return SteamClient.IsValid && s_stats.TryGetValue(name, out value) ? (int)value : 0;
        }

        public static float GetStatFloat(string name)
        {
            double value;
            return SteamClient.IsValid && s_stats.TryGetValue(name, out value) ? (float)value : 0f;
        }

        /// <summary>
        /// The progress text is only added to ProgressShown; Steam would show a progress popup in
        /// its overlay.
        /// </summary>
        public static bool IndicateAchievementProgress(string achName, int curProg, int maxProg)
        {
            if (!SteamClient.IsValid) return false;
            ProgressShown.Add(achName + " " + curProg + "/" + maxProg);
            return true;
        }

        /// <summary>
        /// Only counts the call in StoreCount; nothing is uploaded to Steam as the real call does.
        /// </summary>
        public static bool StoreStats()
        {
            if (!SteamClient.IsValid) return false;
            StoreCount++;
            return true;
        }

        public static bool RequestCurrentStats() => SteamClient.IsValid;

        public static bool ResetAll(bool includeAchievements)
        {
            if (!SteamClient.IsValid) return false;
            s_stats.Clear();
            if (includeAchievements)
                foreach (string name in s_order) s_achievements[name] = null;
            return true;
        }

        internal static void Reset()
        {
            s_achievements.Clear();
            s_order.Clear();
            s_stats.Clear();
            ProgressShown.Clear();
            StoreCount = 0;
        }
    }
}
