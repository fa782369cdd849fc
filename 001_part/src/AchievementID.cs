/*
 * Holds the string keys for platform achievements and, for the counted ones, the name of the stat
 * that tracks their progress plus a goal number. Counted achievements follow a fixed pattern of
 * Name, Name_Progress and Name_ProgressGoal, matching the id, progressID and progressGoal
 * parameters of the AchievementManager progress methods. Two dictionaries at the end translate
 * between these keys and Xbox index strings in both directions. Everything is a static field
 * rather than a const, so any value can be reassigned at runtime.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public static class AchievementID {
    /// <summary>
    /// These boss keys have no progress stat and are meant for a direct unlock call.
    /// </summary>
    public static string BossDefeat_GA = "ACH_DEFEAT_GA";
    public static string BossDefeat_Wrestler = "ACH_DEFEAT_WRESTLER";
    public static string BossDefeat_AD = "ACH_DEFEAT_AD";
    public static string BossDefeat_Artist = "ACH_DEFEAT_ARTIST";
    public static string EarnEmotion_Negative = "ACH_EMOTION_NEGATIVE";
    /// <summary>
    /// Stat name read and written through SteamUserStats GetStat/SetStat, kept separate from the
    /// achievement key above it.
    /// </summary>
    public static string EarnEmotion_Negative_Progress = "stat_emotion_negative";
    /// <summary>
    /// Passed along as progressGoal together with the stat name above.
    /// </summary>
    public static int EarnEmotion_Negative_ProgressGoal = 30;
    public static string EarnEmotion_Positive = "ACH_EMOTION_POSITIVE";
    public static string EarnEmotion_Positive_Progress = "stat_emotion_positive";
    public static int EarnEmotion_Positive_ProgressGoal = 30;

    /// <summary>
    /// Endings, like the four keys after them, have no progress stat or goal.
    /// </summary>
    public static string Ending1 = "ACH_ENDING_1";
    public static string Ending2 = "ACH_ENDING_2";

    public static string FirstLoop = "ACH_FIRST_LOOP";
    public static string EliteKill = "ACH_ELITE_FINAL";
    public static string WardenMeet = "ACH_WARDEN";
    public static string GunThrowKill = "ACH_EMPTY_GUN";

    public static string UpgradeCount = "ACH_UPGRADE";
    /// <summary>
    /// Each counted group needs all three fields kept in step, because the id, stat name and goal
    /// are passed together as separate arguments.
    /// </summary>
    public static string UpgradeCount_Progress = "stat_upgrade_count";
    public static int UpgradeCount_ProgressGoal = 25;

    public static string ChestCount = "ACH_CHEST";
    public static string ChestCount_Progress = "stat_chest";
    public static int ChestCount_ProgressGoal = 28;

    public static string ArcadeInteract = "ACH_ARCADE";
    public static string ArcadeInteract_Progress = "stat_arcade_interact";
    public static int ArcadeInteract_ProgressGoal = 8;

    public static string BreakGlasses = "ACH_BREAK_GLASSES";
    public static string BreakGlasses_Progress = "stat_break_glass";
    public static int BreakGlasses_ProgressGoal = 20;

    public static string BreakObj = "ACH_BREAK_OBJ";
    public static string BreakObj_Progress = "stat_break_obj";
    public static int BreakObj_ProgressGoal = 50;

    public static string BatLaunchKill = "ACH_BAT_LAUNCH";
    public static string BatLaunchKill_Progress = "stat_bat_launch_kill";
    public static int BatLaunchKill_ProgressGoal = 20;

    public static string SwordComboKill = "ACH_SWORD_KILL";
    public static string SwordComboKill_Progress = "stat_sword_kill";
    public static int SwordComboKill_ProgressGoal = 30;

    public static string HammerComboKill = "ACH_HAMMER_KILL";
    public static string HammerComboKill_Progress = "stat_hammer_kill";
    public static int HammerComboKill_ProgressGoal = 30;

    public static string AP_WrestlerKill = "ACH_AP_WRESTLER_KILL";
    public static string AP_WrestlerKill_Progress = "stat_ap_wrestler_kill";
    public static int AP_WrestlerKill_ProgressGoal = 20;

    public static string AP_CoinKill = "ACH_AP_COIN_KILL";
    public static string AP_CoinKill_Progress = "stat_ap_coin_kill";
    public static int AP_CoinKill_ProgressGoal = 20;

    public static string EnvironmentalKill = "ACH_ENVIRONMENT_KILL";
    public static string EnvironmentalKill_Progress = "stat_environment_kill";
    public static int EnvironmentalKill_ProgressGoal = 40;

    public static string MergeBreak = "ACH_MERGE_BREAK";
    public static string MergeBreak_Progress = "stat_merge_break";
    public static int MergeBreak_ProgressGoal = 5;

    #region XBOX Achievements
    /// <summary>
    /// Maps each of the 24 achievement keys to an Xbox index from "1" to "24"; stat names and goals
    /// are not included. Index order differs from declaration order, for example ChestCount is "24"
    /// and WardenMeet is "23". Static initializers run in textual order, so this map must stay
    /// below the key fields; placed above them it would read null keys, and the Add call would
    /// throw. Two keys with equal strings would also make the initializer throw.
    /// </summary>
    public static Dictionary<string,string> XboxAchievementIDToIndex = new() {
        { AchievementID.BossDefeat_GA, "1" },
        { AchievementID.BossDefeat_Wrestler, "2" },
        { AchievementID.BossDefeat_AD, "3" },
        { AchievementID.BossDefeat_Artist, "4" },
        { AchievementID.EarnEmotion_Negative, "5" },
        { AchievementID.EarnEmotion_Positive, "6" },
        { AchievementID.Ending1, "7" },
        { AchievementID.Ending2, "8" },
        { AchievementID.FirstLoop, "9" },
        { AchievementID.EliteKill, "10" },
        { AchievementID.UpgradeCount, "11" },
        { AchievementID.ArcadeInteract, "12" },
        { AchievementID.BreakGlasses, "13" },
        { AchievementID.BreakObj, "14" },
        { AchievementID.GunThrowKill, "15" },
        { AchievementID.BatLaunchKill, "16" },
        { AchievementID.SwordComboKill, "17" },
        { AchievementID.HammerComboKill, "18" },
        { AchievementID.EnvironmentalKill, "19" },
        { AchievementID.AP_WrestlerKill, "20" },
        { AchievementID.AP_CoinKill, "21" },
        { AchievementID.MergeBreak, "22" },
        { AchievementID.WardenMeet, "23" },
        { AchievementID.ChestCount, "24" },
    };

    /// <summary>
    /// Must remain the exact inverse of the map above; a key added to one and not the other
    /// translates in only one direction.
    /// </summary>
    public static Dictionary<string,string> XboxAchievementIndexToID = new() {
        { "1", AchievementID.BossDefeat_GA },
        { "2", AchievementID.BossDefeat_Wrestler },
        { "3", AchievementID.BossDefeat_AD },
        { "4", AchievementID.BossDefeat_Artist },
        { "5", AchievementID.EarnEmotion_Negative },
        { "6", AchievementID.EarnEmotion_Positive },
        { "7", AchievementID.Ending1 },
        { "8", AchievementID.Ending2 },
        { "9", AchievementID.FirstLoop },
        { "10", AchievementID.EliteKill },
        { "11", AchievementID.UpgradeCount },
        { "12", AchievementID.ArcadeInteract },
        { "13", AchievementID.BreakGlasses },
        { "14", AchievementID.BreakObj },
        { "15", AchievementID.GunThrowKill },
        { "16", AchievementID.BatLaunchKill },
        { "17", AchievementID.SwordComboKill },
        { "18", AchievementID.HammerComboKill },
        { "19", AchievementID.EnvironmentalKill },
        { "20", AchievementID.AP_WrestlerKill },
        { "21", AchievementID.AP_CoinKill },
        { "22", AchievementID.MergeBreak },
        { "23", AchievementID.WardenMeet },
        { "24", AchievementID.ChestCount },
    };
    #endregion

}
