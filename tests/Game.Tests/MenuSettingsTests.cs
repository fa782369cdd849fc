// The settings menu (a change written to its settings file on close; volumes reach the sound controller).
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class MenuSettingsTests
{
    static void Press(string action, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            InputSystem.Press(action);
            Engine.Run(0.2f);
        }
    }

    [Fact]
    public void Changes_are_written_to_the_settings_files_on_close_and_the_volume_reaches_the_sounds()
    {
        World.Start();
        // Through the splash to the main menu, as a real start goes.
        World.Load(Scenes.Splash);
        World.Load(Scenes.MainMenu);
        Engine.Run(0.5f);
        var settings = Object.FindObjectOfType<UISettingsMenu>();

        Press("menu.down");            // New Game, Settings
        Press("menu.confirm");
        Assert.True(settings.menuOpened);
        Press("menu.down");
        Press("menu.right");           // difficulty Normal -> Hard
        Press("menu.down", 3);
        Press("menu.confirm");         // vsync off
        // Seven more steps down reach the SFX volume row.
        Press("menu.down", 7);         // the SFX volume
        // From here the console output, with the menu sound lines, is captured.
        var log = MenuLog.Capture();
        // Two presses take the SFX setting from 100 to 90, five per press; the sound controller
        // then reports 0.27 and plays the navigate sound at that volume.
        Press("menu.left", 2);         // 100 -> 90
        Press("menu.up");

        Assert.Contains("one-shot event:/Menu_Navigate at (0.00, 0.00, 0.00) volume 0.27", log.ToString());
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(0.27f, Object.FindObjectOfType<SoundController>().GetVolume_SFX(), 3);

        Press("menu.back");
        Assert.False(settings.menuOpened);
        // NewRun drops the cached settings, so the loads below read the files and show they were
        // written when the menu closed.
        MenuLog.NewRun();
        Assert.Equal(Difficulty.Hard, SaveSystem.Load_Settings_General().difficulty);
        Assert.False(SaveSystem.Load_Settings_Video().vsync);
        Assert.Equal(0.9f, SaveSystem.GetSettings_AudioVolume(AudioType.SFX), 3);
        Assert.Empty(Engine.exceptions);
    }
}
