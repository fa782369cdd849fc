// Boot, from the splash (saved video settings applied, dialogues preloaded, logos shown) to the main menu.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    [Fact]
    public void The_splash_applies_the_saved_video_settings_preloads_dialogues_shows_the_logos_and_loads_the_main_menu()
    {
        World.Start();
        // The live screen and vsync (1920x1080 fullscreen, vsync 1) differ from the saved values
        // (1280x720 windowed, vsync off), so the checks after the splash pass only if the splash
        // applied the save.
        Screen.SetResolution(1920, 1080, true);
        QualitySettings.vSyncCount = 1;
        SaveSystem.Save_Settings_Video_Resolution(1280, 720);
        SaveSystem.Save_Settings_Video_Fullscreen(false);
        SaveSystem.Save_Settings_Video_Vsync(false);
        SaveSystem.Save_Settings_Video();
        // A new run and a fresh capture mean the preload line is read from this boot only.
        MenuLog.NewRun();
        var log = MenuLog.Capture();

        World.Load(Scenes.Splash);

        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(0, QualitySettings.vSyncCount);
        // Parses N from the "[dialogue] preloaded N dialogues" line and requires at least one.
        Assert.True(int.Parse(Regex.Match(log.ToString(), @"\[dialogue\] preloaded (\d+) dialogues").Groups[1].Value) > 0);
        var logos = GameObject.Find("Canvas").transform;
        Assert.True(logos.Find("Logo_Publisher").gameObject.activeSelf);

        // After 3.2 s the publisher logo has given way to the studio logo.
        Engine.Run(3.2f);
        Assert.False(logos.Find("Logo_Publisher").gameObject.activeSelf);
        Assert.True(logos.Find("Logo_Studio").gameObject.activeSelf);

        // Six more seconds reach the main menu, with exactly one SoundController present and no
        // engine exception.
        Engine.Run(6f);
        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.FindGameObjectWithTag("SoundController"));
        Assert.Single(Object.FindObjectsOfType<SoundController>());
        Assert.Empty(Engine.exceptions);
    }
}
