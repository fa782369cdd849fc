/*
 * Drives the main menu buttons: continue from the saved level, step through the new-game menu
 * groups, start a new game or New Game+, open settings, show credits or quit. Each scene change
 * goes through LoadGame, which sets transitionToGame so later button presses are ignored. LoadGame
 * also turns off menu input, fires event_ToGame and loads the scene after 1.5 s. The new-game
 * groups are shown one at a time by menuGroupIndex, and each change invokes the matching entry of
 * list_event_MenuIndex.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UIMainMenu : UIMenu, IMenu
{
    [Header("Sub Menu")]
    [SerializeField] private UISettingsMenu settingsMenu;

    [Header("Event")]
    [SerializeField] private UnityEvent event_ToGame;
    [SerializeField] private List<UnityEvent> list_event_MenuIndex;

    /// <summary>
    /// Set by a toggle before the attack-warning choice, and decides whether the new game starts as
    /// New Game+.
    /// </summary>
    private bool newGamePlusSelected;
    private bool transitionToGame;

    private void Awake()
    {
        SetInitials();
        SetControls(true);
    }

    public void Update_MenuItems()
    {

    }

    public void Btn_Continue()
    {
        if (transitionToGame)
            return;

        int savedLvlIndex = SaveSystem.Load_Level().lvlIndex;
        LoadGame(savedLvlIndex);
    }

    public void Btn_NewGamePlusState(bool state)
    {
        newGamePlusSelected = state;
    }

    public void Btn_NewGame()
    {
        if (transitionToGame)
            return;

        // Advances to the next menu group; the last group has no next one.
        if (menuGroupIndex < list_menuGroup.Count - 1)
        {
            list_menuGroup[menuGroupIndex].gameObject.SetActive(false);
            menuGroupIndex++;
            list_menuGroup[menuGroupIndex].gameObject.SetActive(true);

            //invoke that this menu group was toggled
            OnSubMenuChange();

            uiController_MainMenu.soundController.Play_UI_Menu_Slider();
        }
    }

    public void Btn_NewGame_Difficulty(string difficultyStr)
    {
        // Enum.Parse is case-sensitive here and throws on any name that is not a Difficulty
        // member.
        Difficulty difficulty = (Difficulty)System.Enum.Parse(typeof(Difficulty), difficultyStr);
        Btn_NewGame_Difficulty(difficulty);
    }

    public void Btn_NewGame_Difficulty(Difficulty difficulty)
    {
        if (transitionToGame)
            return;

        SaveSystem.Save_Settings_General_Difficulty(difficulty, true);

        // After the difficulty is saved, moves on to the next menu group.
        Btn_NewGame();
    }

    public void Btn_NewGame_AttackWarning(bool state)
    {
        if (transitionToGame)
            return;

        // Upgrades and the New Game+ unlock flag are read before Delete_All_NewGame, so they can
        // be written back after the deletion.
        SaveData_Upgrade loadedUpgrade = new SaveData_Upgrade(SaveSystem.Load_Upgrade());

        bool newGamePlusUnlockedDuringLoad = SaveSystem.Load_Level().newGamePlusUnlocked;

        SaveSystem.Delete_All_NewGame();

        SaveSystem.Save_Settings_General_AttackWarningUI(state, false);

        if (newGamePlusSelected)
        {
            //New Game+
            SaveSystem.Save_Level_NewGamePlusStarted();

            SaveSystem.Cache_Equipment_AllTrue();

            loadedUpgrade.TransferDataFromNewGamePlus();

            SaveSystem.Save_Upgrade(loadedUpgrade);
        }
        else
        {
            SaveSystem.Load_Level().onNewGamePlus = false;

            // When New Game+ is unlocked but not selected, the unlock flag is saved again and
            // upgrades are saved after ClearDataForNewGame.
            if (newGamePlusUnlockedDuringLoad)
            {
                //keep ng// with same upgrades
                SaveSystem.Save_Level_NewGamePlusUnlocked_True();

                loadedUpgrade.ClearDataForNewGame();
                SaveSystem.Save_Upgrade(loadedUpgrade);
            }
        }

        LoadGame(3);
    }

    public void Btn_Settings()
    {
        SetControls(false);
        menuGroup.controls.Disable();

        settingsMenu.Toggle();
    }

    public void Btn_Credits()
    {
        if (transitionToGame)
            return;

        LoadGame(221);
    }


    public void Btn_Quit()
    {
        Application.Quit();
    }

    private void LoadGame(int sceneIndex)
    {
        if (transitionToGame)
            return;

        transitionToGame = true;
        // Input for this menu and for the settings menu is turned off, so nothing else fires
        // during the wait.
        SetControls(false);
        settingsMenu.SetControls(false);

        event_ToGame?.Invoke();
        uiController_MainMenu.soundController.Play_UI_DialogueChoice_Select();

        StartCoroutine(Coroutine_LoadGame(sceneIndex));
    }

    private IEnumerator Coroutine_LoadGame(int sceneIndex)
    {
        yield return new WaitForSeconds(1.5f);

        uiController_MainMenu.soundController.GlobalParameter_Set("Menu", 0f);

        uiController_MainMenu.imgBlackScreen.gameObject.SetActive(true);
        LoadingScreenManager.LoadScene(sceneIndex);
    }

    public void OnSubMenuChange()
    {
        // list_event_MenuIndex needs an entry for every group index, or this lookup throws.
        list_event_MenuIndex[menuGroupIndex]?.Invoke();
    }
}
