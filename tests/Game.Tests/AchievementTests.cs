/*
 * Checks that achievement unlocks and cached stat progress reach the Steamworks stat store only
 * while SteamAPI.SteamRunning is set. The first test unlocks at once, then shows that stat
 * increases are held back and sent together after a short run, and that a later increase waits
 * more than 4 s for its turn. The second makes the same calls with the storefront off, then turns
 * it on and finds nothing recorded.
 */
using Steamworks;
using UnityEngine;
using Xunit;

// Achievements reach the storefront stand-in while it runs, and nothing does while it does not.
public class AchievementTests
{
    /// <summary>
    /// Returns the stat's value from the out parameter, so that assertions can compare it directly.
    /// </summary>
    static int Stat(string id) { SteamUserStats.GetStat(id, out int v); return v; }

    [Fact]
    public void Unlocks_and_cached_progress_reach_the_running_storefront_on_their_interval()
    {
        World.Start();
        SteamAPI.SteamRunning = true;
        World.Load(Scenes.Splash);

        AchievementManager.Achievement_Unlock("ACH_TEST");
        SteamUserStats.GetAchievement("ACH_TEST", out bool unlocked);
        Assert.True(unlocked);

        AchievementManager.Achievement_CachedProgress_Increase("ACH_KILLS", "STAT_KILLS", 100, 2);
        AchievementManager.Achievement_CachedProgress_Increase("ACH_KILLS", "STAT_KILLS", 100, 3);
        // Both increases, 2 and 3, are only cached: the stat still reads 0 until the engine
        // advances.
        Assert.Equal(0, Stat("STAT_KILLS"));
        Engine.Run(0.6f);
        // Within 0.6 s the cached 2 + 3 = 5 has been sent.
        Assert.Equal(5, Stat("STAT_KILLS"));

        // There is no amount argument here; the stat later ends at 6, so the call adds 1.
        AchievementManager.Achievement_CachedProgress_Increase("ACH_KILLS", "STAT_KILLS", 100);
        Engine.Run(4f);
        // After 4 s the 1 is still unsent.
        Assert.Equal(5, Stat("STAT_KILLS"));
        Engine.Run(1.2f);
        // After a further 1.2 s it has arrived, so this send came more than 4 s but at most 5.2 s
        // after the increase.
        Assert.Equal(6, Stat("STAT_KILLS"));
    }

    [Fact]
    public void Nothing_is_sent_while_the_storefront_does_not_run()
    {
        World.Start();
        World.Load(Scenes.Splash);

        // SteamRunning is left false, so these calls and the 0.6 s run happen with the storefront
        // off.
        AchievementManager.Achievement_Unlock("ACH_OFF");
        AchievementManager.Achievement_CachedProgress_Increase("ACH_OFF", "STAT_OFF", 10);
        Engine.Run(0.6f);

        // The storefront is started only afterwards, so the store's empty state shows that nothing
        // was recorded earlier.
        SteamAPI.SteamRunning = true;
        Assert.True(SteamAPI.Init());
        SteamUserStats.GetAchievement("ACH_OFF", out bool unlocked);
        Assert.False(unlocked);
        Assert.Equal(0, Stat("STAT_OFF"));
    }
}
