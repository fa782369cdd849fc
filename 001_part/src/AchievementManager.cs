/*
 * Wraps Steamworks user stats for achievements: direct unlocks, immediate stat increments or
 * raises, and a batched path that collects increments in memory and flushes them on a timer. Each
 * Steam call is gated on SteamManager.Initialized, so the direct methods do nothing while Steam is
 * not up. The batched path starts one repeating coroutine through StaticCoroutine on first use.
 * That coroutine shares two static fields with the flush: the pending dictionary keyed by
 * achievement id, and the coroutine handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public static class AchievementManager {
    #region Achievements
    /// <summary>
    /// Returns false whenever Steam is not initialized, so "not unlocked" and "Steam unavailable"
    /// look the same to the caller.
    /// </summary>
    static bool IsAchievement_Unlocked(string id) {
        bool unlocked = false;

        if (SteamManager.Initialized) {
            SteamUserStats.GetAchievement(id, out unlocked);
            Debug.Log("Achievement State (" + id + "): " + unlocked);
            return unlocked;
        }

        return unlocked;
    }

    /// <summary>
    /// Already unlocked achievements return early, so SetAchievement and StoreStats run only for a
    /// new unlock; StoreStats commits the change to Steam.
    /// </summary>
    public static void Achievement_Unlock(string id) {
        if (SteamManager.Initialized) {
            if (IsAchievement_Unlocked(id)) {
                return;
            }

            SteamUserStats.SetAchievement(id);
            SteamUserStats.StoreStats();
            Debug.Log("Achievement Unlocked: " + id);
        }
    }
    #endregion

    #region Achievement_Progress
    /// <summary>
    /// Reads the current stat from Steam, adds increaseValue and stores it at once, for example a
    /// stat of 4 with the default 1 becomes 5. Nothing changes once the achievement is already
    /// unlocked.
    /// </summary>
    public static void Achievement_Progress_Increase(string id, string progressID,int progressGoal, int increaseValue=1) {
        if (SteamManager.Initialized) {
            if (IsAchievement_Unlocked(id)) {
                return;
            }

            int currProgress = 0;
            SteamUserStats.GetStat(progressID, out currProgress);
            currProgress += increaseValue;
            SteamUserStats.SetStat(progressID, currProgress);
            SteamUserStats.StoreStats();

            Debug.Log("Achievement Progressed: " + id + " - " + progressID + " (" + currProgress + ")");
        }
    }

    /// <summary>
    /// Writes newValue only when it is higher than the stored stat, so the stat never goes down:
    /// with 10 stored, 8 returns early and 12 stores 12.
    /// </summary>
    public static void Achievement_Progress_Update(string id, string progressID,int progressGoal, int newValue) {
        if (SteamManager.Initialized) {
            if (IsAchievement_Unlocked(id)) {
                return;
            }

            int currProgress = 0;
            SteamUserStats.GetStat(progressID, out currProgress);
            Debug.Log("ACH - Old Stat: " + id + " - " + progressID + " (" + currProgress + ")");
            if (newValue <= currProgress ) {
                return;
            }

            SteamUserStats.SetStat(progressID, newValue);
            SteamUserStats.StoreStats();

            Debug.Log("Achievement Progressed: " + id + " - " + progressID + " (" + newValue + ")");
        }
    }
    #endregion

    #region Achievement Progress - Cached
    /// <summary>
    /// Pending increments keyed by achievement id, waiting for the next flush.
    /// </summary>
    static Dictionary<string,AchievementProgressItem> dicProgressItems = new();
    /// <summary>
    /// Non-null once the flush loop starts; nothing here sets it back to null, so only one loop is
    /// ever started.
    /// </summary>
    static Coroutine coroutine_SendCachedStats = null;
    class AchievementProgressItem {
        public string progressID;
        public int progressGoal;
        public int increaseValue;

        public AchievementProgressItem(string progressID,int progressGoal) {
            this.progressID = progressID;
            this.progressGoal = progressGoal;
            increaseValue = 0;
        }
    }

    /// <summary>
    /// Adds to the in-memory total for this id, for example three calls with 1 become a single
    /// SetStat of +3. The first call for an id fixes its progressID and goal; later calls for that
    /// id only add. Unlike the direct methods, this does not check whether the achievement is
    /// already unlocked.
    /// </summary>
    public static void Achievement_CachedProgress_Increase(string id, string progressID,int progressGoal, int increaseValue=1) {
        AchievementProgressItem pItem;
        if (dicProgressItems.ContainsKey(id)) {
            pItem = dicProgressItems[id];
        }
        else {
            pItem = new AchievementProgressItem(progressID,progressGoal);
            dicProgressItems.Add(id,pItem);
        }
        pItem.increaseValue += increaseValue;

        Corotuine_SendCachedStats_Start();
    }

    static void Corotuine_SendCachedStats_Start() {
        if (coroutine_SendCachedStats != null) {
            return;
        }

        coroutine_SendCachedStats = StaticCoroutine.Start(Corotuine_SendCachedStats());
    }

    /// <summary>
    /// Waits 0.5 s before the first flush and then flushes every 5 s. WaitForSecondsRealtime keeps
    /// it running while Time.timeScale is 0.
    /// </summary>
    static IEnumerator Corotuine_SendCachedStats() {
        yield return new WaitForSecondsRealtime(0.5f);

        while (true) {
            SendCachedStats();
            yield return new WaitForSecondsRealtime(5f);
        }
    }

    /// <summary>
    /// Applies each positive pending amount to the stat read from Steam, then calls StoreStats once
    /// for the whole batch. Being public, it can also be called outside the timer.
    /// </summary>
    public static void SendCachedStats() {
        // Send Stats Here
        bool sent = false;
        foreach (string key in dicProgressItems.Keys) {
            
            if (dicProgressItems[key].increaseValue > 0) {
                sent = true;

                if (SteamManager.Initialized) {
                    int currProgress = 0;
                    SteamUserStats.GetStat(dicProgressItems[key].progressID, out currProgress);
                    Debug.Log("CACHED ACH - Old Stat: " + key + " - " + dicProgressItems[key].progressID + " (" + currProgress + ")");
                    currProgress += dicProgressItems[key].increaseValue;
                    SteamUserStats.SetStat(dicProgressItems[key].progressID,currProgress);
                    Debug.Log("CACHED Achievement Progressed: " + key + " - " + dicProgressItems[key].progressID + " (" + currProgress + ")");
                }
            }
        }

        if (sent) {
            if (SteamManager.Initialized) {
                SteamUserStats.StoreStats();
                Debug.Log("Achievement - Cached Progresses Sent");
            }
        }
        // All entries are cleared whether or not Steam was initialized, so amounts gathered while
        // Steam was unavailable are not carried over.
        dicProgressItems.Clear();
    }
    #endregion

    // 1-times clear
    public static void Achievement_ClearAll() {
        if (SteamManager.Initialized) {
            // The true argument resets achievements as well as stats; StoreStats then commits the
            // reset.
            SteamUserStats.ResetAllStats(true);
            SteamUserStats.StoreStats();

            Debug.Log("Achievements and Stats Cleared");
        }
    }
}
