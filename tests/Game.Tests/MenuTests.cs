// The main menu (new game with a difficulty, continue, New Game+, a second press during the load), and slips mended on its paths.
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The engine log (Debug.Log and the stand-ins' lines), as a run prints it.</summary>
public static class MenuLog
{
    public static StringWriter Capture()
    {
        var log = new StringWriter();
        System.Console.SetOut(log);
        return log;
    }

    /// <summary>Forgets what the save system holds in memory, as a new run of the program would: the next load reads the files.</summary>
    public static void NewRun()
    {
        foreach (FieldInfo f in typeof(SaveSystem).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            if (f.FieldType.Name.StartsWith("Sav")) f.SetValue(null, null);
    }
}

public class MenuTests
{
    static UIMainMenu Menu => Object.FindObjectOfType<UIMainMenu>();

    /// <summary>A fresh start with the given saves on disk, through the splash to the main menu.</summary>
    static void StartAtMainMenu(System.Action saves = null)
    {
        World.Start();
        saves?.Invoke();
        MenuLog.NewRun();
        World.Load(Scenes.Splash);
        World.Load(Scenes.MainMenu);
        Engine.Run(0.5f);
    }

    static void Press(string action)
    {
        InputSystem.Press(action);
        Engine.Run(0.2f);
    }

    [Fact]
    public void New_game_with_a_difficulty_resets_the_saves_and_loads_scene_3_once()
    {
        StartAtMainMenu(() =>
        {
            SaveSystem.Save_Level(new SaveData_Level { lvlIndex = 7, furthestLvlIndex = 7 });
            SaveSystem.SaveCoinValue(450);
        });
        var log = MenuLog.Capture();

        Press("menu.down");          // Continue, New Game
        Press("menu.confirm");       // to the difficulty group (Normal selected)
        Press("menu.down");
        Press("menu.confirm");       // Hard
        Press("menu.confirm");       // attack warning on: the load starts
        Press("menu.down");
        Press("menu.confirm");       // a second press during the load
        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);

        Engine.Run(1.5f);
        Assert.Equal(Scenes.NewGameLevel, SceneManager.GetActiveScene().buildIndex);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "scene 3 'Level3' loaded"));
        MenuLog.NewRun();
        Assert.Equal(Difficulty.Hard, SaveSystem.Load_Settings_General().difficulty);
        Assert.True(SaveSystem.Load_Settings_General().attakWarningUI);
        Assert.Equal(0, SaveSystem.GetCoin());
        Assert.NotEqual(7, SaveSystem.Load_Level().furthestLvlIndex);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void Continue_loads_the_saved_level()
    {
        StartAtMainMenu(() => SaveSystem.Save_Level(new SaveData_Level { lvlIndex = 7, furthestLvlIndex = 7 }));

        Press("menu.confirm");
        Engine.Run(1.5f);

        Assert.Equal(7, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void New_game_plus_after_the_ending_brings_back_the_upgrades_and_all_equipment()
    {
        StartAtMainMenu(() =>
        {
            SaveSystem.Save_Level(new SaveData_Level { lvlIndex = 221, furthestLvlIndex = 221 });
            SaveSystem.BuyUpgrade(UpgradeItemType.Pistol_Poison);
            SaveSystem.SaveCoinValue(450);
        });

        Press("menu.confirm");       // New Game+ (Continue is gone after the ending)
        Press("menu.confirm");       // Normal
        Press("menu.confirm");       // attack warning on
        Engine.Run(1.5f);

        Assert.Equal(Scenes.NewGameLevel, SceneManager.GetActiveScene().buildIndex);
        Assert.True(World.Player.hasHammer);
        MenuLog.NewRun();
        Assert.True(SaveSystem.Load_Level().onNewGamePlus);
        Assert.Equal(450, SaveSystem.GetCoin());
        Assert.True(SaveSystem.Load_Upgrade().HasUpgrade(UpgradeItemType.Pistol_Poison));
        Assert.Empty(Engine.exceptions);
    }

    // UIMainMenu.Btn_NewGame at the last group stays there (the index stepped past it).
    [Fact]
    public void New_game_at_the_last_group_stays_there()
    {
        StartAtMainMenu();
        Press("menu.confirm");
        Press("menu.confirm");
        Assert.Equal(2, Menu.menuGroupIndex);

        Menu.Btn_NewGame();

        Assert.Equal(2, Menu.menuGroupIndex);
        Assert.True(Menu.list_menuGroup[2].gameObject.activeSelf);
    }

    // A one-row menu moves sideways (the branch tested OneColumn), and confirm on an empty row does nothing (Count < 0).
    [Fact]
    public void A_one_row_menu_moves_sideways_and_an_empty_row_ignores_confirm()
    {
        StartAtMainMenu();
        Menu.menuGroup.controls.Disable();
        UIMenuGroup row = null;
        Engine.Build(() =>
        {
            row = Scenes.Group(Menu.transform, "Group_Row", Menu, UI_NavigationType.OneRow);
            foreach (var term in new[] { "A", "B", "C" }) Scenes.Item(row, term);
        });

        Press("menu.right");
        Press("menu.right");
        Press("menu.left");
        Assert.Equal(1, row.selectedItemIndex);

        row.Controls_Set(false);
        Engine.Build(() => Scenes.Group(Menu.transform, "Group_Empty", Menu, UI_NavigationType.OneColumn));
        Press("menu.confirm");
        Assert.Empty(Engine.exceptions);
    }
}
