// Save and load: a file per save under the data folder, read back equal by a new run; delete all; New Game+.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Every save file lives in the user folder under GAME_DATA_DIR, which World sets to a
    /// per-process temp folder.
    /// </summary>
    static string Folder => Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "user");

    /// <summary>A new run of the game: SaveSystem's memory (its static caches) starts empty, the files stay.</summary>
    static void NewRun()
    {
        // Resets every non-public static field of SaveSystem: bools to false, strings to empty,
        // the rest to null. Later loads then cannot come from memory and must read the files.
        foreach (var f in typeof(SaveSystem).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            f.SetValue(null, f.FieldType == typeof(bool) ? false : f.FieldType == typeof(string) ? "" : null);
    }

    static void SaveEverything()
    {
        // The arguments are in the order of the fields the test later compares, so 7 is lvlIndex,
        // 9 is furthestLvlIndex and -1f is the coin bar value.
        SaveSystem.Save_Level(new SaveData_Level(7, 9, PickupTypes.Shotgun, 4, true, 10f, 20f, -1f, true, false));
        SaveSystem.SaveCoinAndEmotions(120, 2, 3);
        SaveSystem.OpenChest(ChestLevelType.Lvl_Metro);
        SaveSystem.Save_Choice(SaveData_Choice_Key.Sidekick_Case1, "help");
        // Equipment and video settings are each set first and then written by a separate call
        // (SaveCache_Equipment, Save_Settings_Video); the test reads both back after NewRun.
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.Shield, true);
        SaveSystem.SaveCache_Equipment();
        SaveSystem.Save_Tutorial_RangedWeapon_Fire(true);
        SaveSystem.Save_Settings_Audio(AudioType.Music, 0.4f);
        SaveSystem.Save_Settings_General_Difficulty(Difficulty.Hard, false);
        SaveSystem.Save_Settings_Video_Vsync(false);
        SaveSystem.Save_Settings_Video();
        SaveSystem.Save_Achievement_Unlock("ACH_SAVE");
    }

    [Fact]
    public void Each_save_is_a_file_under_the_data_folder_that_a_new_run_reads_back_equal()
    {
        World.Start();
        World.Load(Scenes.Splash);
        // The save icon is a private field of the global UI, read through Make.Get once the splash
        // has loaded.
        var icon = Make.Get<GameObject>(UIController_Global.Instance, "saveIcon");

        SaveEverything();
        Assert.True(icon.activeSelf);
        // Each file named by SaveFileKeys.GetAllFiles must exist on disk, not only in SaveSystem's
        // caches.
        foreach (var file in SaveSystem.SaveFileKeys.GetAllFiles()) Assert.True(File.Exists(Path.Combine(Folder, file)), file);

        NewRun();
        var level = SaveSystem.Load_Level();
        Assert.Equal((7, 9, PickupTypes.Shotgun, 4, true, 10f, 20f, -1f, true, false),
            (level.lvlIndex, level.furthestLvlIndex, level.weaponType, level.ammo, level.playerDisguised, level.barValue_AnomalyPower_Gravity,
             level.barValue_AnomalyPower_Wrestler, level.barValue_AnomalyPower_Coin, level.newGamePlusUnlocked, level.onNewGamePlus));
        Assert.Equal((120, 2, 3), (SaveSystem.GetCoin(), SaveSystem.GetEmotion_Negative(), SaveSystem.GetEmotion_Positive()));
        Assert.True(SaveSystem.Load_Upgrade().HasChestOpened(ChestLevelType.Lvl_Metro));
        Assert.Equal("help", SaveSystem.GetChoiceResult(SaveData_Choice_Key.Sidekick_Case1));
        Assert.True(SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Shield));
        // Hammer was never cached, so it reads false, the value for equipment that was not saved.
        Assert.False(SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Hammer));
        Assert.True(SaveSystem.Load_Tutorial().rangedWeapon_Fire);
        Assert.Equal(0.4f, SaveSystem.GetSettings_AudioVolume(AudioType.Music));
        Assert.Equal(Difficulty.Hard, SaveSystem.Load_Settings_General().difficulty);
        Assert.False(SaveSystem.Load_Settings_Video().vsync);
        Assert.True(SaveSystem.Load_Achievement().listAchievementItems.Single(a => a.achievementID == "ACH_SAVE").unlocked);
    }

    [Fact]
    public void A_new_game_deletes_all_but_the_settings_and_delete_all_deletes_every_file()
    {
        World.Start();
        SaveEverything();

        SaveSystem.Delete_All_NewGame();
        NewRun();
        // Delete_All_NewGame leaves only the three settings files. With the other files gone, the
        // level index reads -1 and the coins read 0, while Hard difficulty survives.
        Assert.Equal(new[] { "settings_audio.bin", "settings_general.bin", "settings_video.bin" },
            Directory.GetFiles(Folder).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Equal(-1, SaveSystem.Load_Level().lvlIndex);
        Assert.Equal(0, SaveSystem.GetCoin());
        Assert.Equal(Difficulty.Hard, SaveSystem.Load_Settings_General().difficulty);

        SaveSystem.Delete_All();
        NewRun();
        // Delete_All removes the settings files too, so the folder is empty and difficulty falls
        // back to Normal.
        Assert.Empty(Directory.GetFiles(Folder));
        Assert.Equal(Difficulty.Normal, SaveSystem.Load_Settings_General().difficulty);
    }

    [Fact]
    public void New_Game_plus_and_the_furthest_level_survive_the_level_saves_of_the_next_run()
    {
        World.Start();
        // The level save written by the next-level change below must keep what this call stored.
        SaveSystem.Save_Level_NewGamePlusStarted();
        World.Load(Scenes.Splash);
        World.Load(Scenes.NewGameLevel);
        Engine.RunFrame();
        // Start deleted the saves, so the coins begin at 0; the 30 earned here are expected on
        // disk once the level changes.
        World.Scene.coinController.Coin_Increase(30);

        World.Scene.Scene_NextLevel();
        LevelTests.Change();
        NewRun();

        // Read after NewRun, so these values come from the file the change wrote: index 4, with
        // the furthest index and both New Game+ flags kept.
        var level = SaveSystem.Load_Level();
        Assert.Equal((4, 221, true, true), (level.lvlIndex, level.furthestLvlIndex, level.onNewGamePlus, level.newGamePlusUnlocked));
        Assert.Equal(30, SaveSystem.GetCoin());
    }
}
