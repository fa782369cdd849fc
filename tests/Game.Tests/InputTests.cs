/*
 * Checks that input prompts and the bindings page redraw their icons for the device used last.
 * Also checks that a jump binding overridden in the settings menu outlives a restart until it is
 * reset to default. Prompt builds a text under the UI with an InputDeviceChange_UI on it, whose
 * gamepad and keyboard events the tests count. Restart resets the engine, then clears two
 * non-public static fields by reflection. It then loads the splash scene and a new-game level in
 * that order, so the settings are read anew.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using Xunit;
using static PlayerFrames;

// Input prompts follow the last device; key bindings saved with the settings, loaded at the next start and reset.
public class InputTests
{
    /// <summary>A prompt with input icons, as the HUD's texts carry them.</summary>
    static (UITextItem, InputDeviceChange_UI) Prompt()
    {
        // The text and the device-change component share one object, so the component redraws that
        // text's sprite asset.
        var text = Make.TextItem(World.Scene.uiController.transform, "Prompt");
        return (text, text.gameObject.AddComponent<InputDeviceChange_UI>());
    }

    /// <summary>
    /// The pause menu's settingsMenu field, read by name.
    /// </summary>
    static UISettingsMenu Settings() => Make.Get<UISettingsMenu>(World.Scene.uiController.menuParent.pauseMenu, "settingsMenu");

    /// <summary>
    /// The jump action on the UserInput singleton, whose first binding is overridden and checked.
    /// </summary>
    static InputAction Jump => Singleton<UserInput>.Instance._jumpAction;

    /// <summary>The game started again: a new process reads the settings from their file.</summary>
    static void Restart()
    {
        Engine.Reset();
        // Nulling the cached settings makes the next load read them again.
        typeof(SaveSystem).GetField("settingsGeneralSaveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(AchievementManager).GetField("coroutine_SendCachedStats", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes.RegisterAll();
        World.Load(Scenes.Splash);
        World.Load(Scenes.NewGameLevel);
        Frame();
    }

    [Fact]
    public void Prompts_show_the_icons_and_run_the_events_of_the_last_used_device()
    {
        Level();
        var (text, prompt) = Prompt();
        int gamepad = 0, keyboard = 0;
        Make.Get<UnityEvent>(prompt, "events_OnGamepad").AddListener(() => gamepad++);
        Make.Get<UnityEvent>(prompt, "events_OnKeyboard").AddListener(() => keyboard++);

        // A gamepad press switches the input type, the sprite asset and the gamepad event.
        InputSystem.Press("jump", gamepad: true);
        Frame();
        Assert.Equal(InputType.Gamepad, InputHandler.inputType);
        Assert.Equal("SpriteAsset_Xbox", text.txtPro.spriteAsset.name);
        Assert.Equal(1, gamepad);

        // A keyboard press switches back. Each event has fired once.
        InputSystem.Press("roll");
        Frame();
        Assert.Equal(InputType.Keyboard, InputHandler.inputType);
        Assert.Equal("SpriteAsset_Keyboard", text.txtPro.spriteAsset.name);
        Assert.Equal(1, keyboard);
    }

    // InputDeviceChange_UI.cs (a stored mouse was drawn as a gamepad)
    [Fact]
    public void A_stored_mouse_shows_the_keyboard_icons()
    {
        Level();
        var (text, prompt) = Prompt();
        InputSystem.Press("jump", gamepad: true);
        Frame();
        // Even with the gamepad used last, a mouse passed in must give the keyboard icons.
        prompt.UpdateUI(InputSystem.devices.First(d => d.displayName == "Mouse"));
        Assert.Equal("SpriteAsset_Keyboard", text.txtPro.spriteAsset.name);
    }

    [Fact]
    public void The_bindings_page_redraws_its_icons_for_the_last_used_device()
    {
        Level();
        Settings().Toggle();
        World.Run(0.2f);
        // Tabbing right opens the bindings page, whose row shows the keyboard key first.
        InputSystem.Press("menu.tab_right");
        var row = GameObject.Find("Rebind_jump").GetComponentInChildren<TMPro.TextMeshProUGUI>();
        Assert.Equal("<sprite=79>", row.text);

        // A gamepad press redraws the row, and a keyboard press draws it back.
        InputSystem.Press("menu.down", gamepad: true);
        Frame();
        Assert.Equal("<sprite=0>", row.text);
        InputSystem.Press("menu.down");
        Frame();
        Assert.Equal("<sprite=79>", row.text);
    }

    [Fact]
    public void A_binding_changed_in_the_settings_is_saved_on_close_loaded_at_the_next_start_and_reset_to_default()
    {
        Level();
        var settings = Settings();
        settings.Toggle();
        World.Run(0.2f);
        // what the rebinding row does: the override, then its rebind-complete event
        Jump.ApplyBindingOverride(0, "<Keyboard>/w");
        // The override is cached first, and closing the menu saves the settings.
        settings.SaveCache_InputConfig();
        settings.Toggle();
        World.Run(0.2f);

        Restart();
        // After the restart, the first jump binding carries the saved override.
        Assert.Equal("<Keyboard>/w", Jump.bindings.First().effectivePath);

        // the bindings page: its rows drawn with the loaded key, the reset redraws them
        settings = Settings();
        settings.Toggle();
        World.Run(0.2f);
        InputSystem.Press("menu.tab_right");
        var row = GameObject.Find("Rebind_jump").GetComponentInChildren<TMPro.TextMeshProUGUI>();
        // The row is drawn with the key of the loaded binding.
        Assert.Equal(InputHandler.GetInputBindingKey(Jump, InputType.Keyboard), row.text);
        string loaded = row.text;
        InputSystem.Press("menu.default");
        // The default button restores the space key and redraws the row, so its text changes.
        Assert.Equal("<Keyboard>/space", Jump.bindings.First().effectivePath);
        Assert.Equal(InputHandler.GetInputBindingKey(Jump, InputType.Keyboard), row.text);
        Assert.NotEqual(loaded, row.text);
        settings.Toggle();
        World.Run(0.2f);

        Restart();
        // The default was saved on close, so it survives the restart.
        Assert.Equal("<Keyboard>/space", Jump.bindings.First().effectivePath);
    }
}
