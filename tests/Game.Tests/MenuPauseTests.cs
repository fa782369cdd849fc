// The pause menu (pause: time stopped and sound paused; resume; restart; quit to the main menu).
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuPauseTests
{
    /// <summary>
    /// Read through the current scene each time, so it still works after a restart reloads it.
    /// </summary>
    static UIMenuParent Menus => World.Scene.uiController.menuParent;

    static void Press(string action, int times = 1)
    {
        // Each press is followed by 0.2 s, so the menu handles the presses one by one.
        for (int i = 0; i < times; i++)
        {
            InputSystem.Press(action);
            World.Run(0.2f);
        }
    }

    static void Pause()
    {
        Menus.ToggleMenu_Pause();
        World.Run(0.2f);
    }

    /// <summary>
    /// The event's timeline position in milliseconds; an unchanged value over a run means the sound
    /// was paused.
    /// </summary>
    static int Played(FMOD.Studio.EventInstance sound)
    {
        sound.getTimelinePosition(out int ms);
        return ms;
    }

    [Fact]
    public void Pause_stops_time_and_the_running_sounds_and_resume_starts_them_again()
    {
        World.StartLevel();
        InputSystem.Hold("move", 1f);
        World.Run(0.5f);
        // Half a second of holding move gives a running footstep sound to watch.
        var footsteps = World.Player.soundInstance_Foot;
        Assert.True(footsteps.isValid());

        Pause();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Menus.pauseMenu.menuOpened);
        int at = Played(footsteps);
        World.Run(1f);
        // A whole second run while paused leaves the footsteps where they were.
        Assert.Equal(at, Played(footsteps));

        // Confirm on the first entry resumes: time is back at 1 and the footsteps move on.
        Press("menu.confirm");         // Resume
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Menus.pauseMenu.menuOpened);
        World.Run(0.5f);
        Assert.True(Played(footsteps) > at);
        InputSystem.Release("move");
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void Restart_reloads_the_level_running()
    {
        World.StartLevel();
        var before = World.Scene;
        Pause();

        Press("menu.down", 2);         // Settings, Restart
        Press("menu.confirm");
        // An extra 0.2 s for the reload before checking the new scene object and the time scale.
        World.Run(0.2f);

        Assert.Equal(Scenes.NewGameLevel, SceneManager.GetActiveScene().buildIndex);
        Assert.NotSame(before, World.Scene);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void Quit_to_main_menu_loads_scene_1_where_a_new_game_starts()
    {
        World.StartLevel();
        Pause();

        // Three steps down from Resume reach the quit entry.
        Press("menu.down", 3);
        Press("menu.confirm");
        World.Run(0.2f);

        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Object.FindObjectOfType<UIMainMenu>());
        Press("menu.confirm", 3);      // New Game, difficulty, attack warning
        World.Run(2f);
        Assert.Equal(Scenes.NewGameLevel, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Engine.exceptions);
    }
}
