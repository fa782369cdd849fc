// The credits (the scroll ends in scene 1; any input shows the skip, holding confirm skips).
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

public class CreditsTests
{
    /// <summary>
    /// Each test gets a fresh world, passes through the splash, then opens the credits.
    /// </summary>
    static void StartCredits()
    {
        World.Start();
        World.Load(Scenes.Splash);
        World.Load(Scenes.Credits);
    }

    [Fact]
    public void The_scroll_ends_in_the_main_menu()
    {
        StartCredits();
        // The test sets SlidingItems' localPosition by hand to represent how far the scroll has
        // got.
        var sliding = GameObject.Find("SlidingItems").transform;

        sliding.localPosition = new Vector3(0, 6000, 0);    // where the scroll animation has moved it
        // Midway, 3 s later the credits are still active.
        Engine.Run(3f);
        Assert.Equal(Scenes.Credits, SceneManager.GetActiveScene().buildIndex);

        sliding.localPosition = new Vector3(0, 12040, 0);   // its end
        // At the end of the scroll, the main menu loads within 2.2 s.
        Engine.Run(2.2f);
        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void Any_input_shows_the_skip_for_a_while_and_holding_confirm_skips()
    {
        StartCredits();
        // The skip slider's parent is read from UI_Credits' private skipSliderParent.
        var skip = Make.Get<GameObject>(Object.FindObjectOfType<UI_Credits>(), "skipSliderParent");

        // Any input shows the skip, and it is hidden again by 4.2 s.
        InputSystem.Press("menu.any");
        Engine.Run(0.2f);
        Assert.True(skip.activeSelf);
        Engine.Run(4f);
        Assert.False(skip.activeSelf);

        InputSystem.Press("menu.any");
        Engine.Run(0.2f);
        // Holding confirm for 1 s hides the skip, and the main menu loads within 1.2 s after
        // release.
        InputSystem.Hold("menu.confirm", 1f);
        Engine.Run(1f);
        InputSystem.Release("menu.confirm");
        Assert.False(skip.activeSelf);
        Engine.Run(1.2f);
        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Engine.exceptions);
    }
}
