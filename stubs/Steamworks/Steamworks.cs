// Stand-in for Steamworks.NET (Steamworks): the storefront client. Stats and achievements are kept in
// memory. "Steam running" is a setting of this stand-in, off by default; only the host or a test turns
// it on. While it is off (or before SteamAPI.Init), calls fail, return false and store nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>Stand-in setting: whether a Steam client is running. Off unless the host or a test sets it.</summary>
        public static bool SteamRunning;

        /// <summary>Stand-in setting: whether that client runs on a Steam Deck.</summary>
        public static bool SteamDeck;

        /// <summary>Stand-in setting: the signed-in user's id.</summary>
        public static ulong UserSteamID = 76561197960265729UL;

        internal static bool initialized;

        /// <summary>Succeeds only while Steam is running.</summary>
        public static bool Init()
        {
            initialized = SteamRunning;
            return initialized;
        }

        public static void Shutdown()
        {
            initialized = false;
        }

        public static void RunCallbacks()
        {
        }

        public static bool IsSteamRunning()
        {
            return SteamRunning;
        }

        internal static bool Ready
        {
            get { return initialized && SteamRunning; }
        }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    public static class SteamUser
    {
        /// <summary>The user's id, or 0 while Steam is not initialized.</summary>
        public static CSteamID GetSteamID()
        {
            return new CSteamID(SteamAPI.Ready ? SteamAPI.UserSteamID : 0UL);
        }
    }

    public static class SteamUtils
    {
        public static bool IsSteamRunningOnSteamDeck()
        {
            return SteamAPI.Ready && SteamAPI.SteamDeck;
        }
    }

    /// <summary>Achievements and integer stats, kept in memory for the running process.</summary>
    public static class SteamUserStats
    {
        private static readonly HashSet<string> achievements = new HashSet<string>();
        private static readonly Dictionary<string, int> stats = new Dictionary<string, int>();

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = false;
            if (!SteamAPI.Ready) { return false; }

            achieved = achievements.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            if (!SteamAPI.Ready) { return false; }

            achievements.Add(name);
            Debug.Log("[steam] achievement set " + name);
            return true;
        }

        /// <summary>A stat never set reads 0.</summary>
        public static bool GetStat(string name, out int data)
        {
            data = 0;
            if (!SteamAPI.Ready) { return false; }

            stats.TryGetValue(name, out data);
            return true;
        }

        public static bool SetStat(string name, int data)
        {
            if (!SteamAPI.Ready) { return false; }

            stats[name] = data;
            return true;
        }

        public static bool StoreStats()
        {
            if (!SteamAPI.Ready) { return false; }

            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, int> pair in stats) { parts.Add(pair.Key + "=" + pair.Value); }
            Debug.Log("[steam] store stats (" + string.Join(", ", parts) + "), achievements (" + string.Join(", ", achievements) + ")");
            return true;
        }

        /// <summary>Clears all stats, and the achievements too when achievementsToo is set.</summary>
        public static bool ResetAllStats(bool achievementsToo)
        {
            if (!SteamAPI.Ready) { return false; }

            stats.Clear();
            if (achievementsToo) { achievements.Clear(); }
            Debug.Log("[steam] reset all stats" + (achievementsToo ? " and achievements" : ""));
            return true;
        }
    }
}
