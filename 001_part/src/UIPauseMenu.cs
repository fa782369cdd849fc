/*
 * Handles the pause menu buttons. They open settings with this menu's input off, restart the level
 * or go to scene index 1 through the scene controller, or quit. Restart and quit set
 * disableAllFunctions first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIPauseMenu : UIMenu, IMenu
{
    [SerializeField] private UISettingsMenu settingsMenu;

    public void Update_MenuItems()
    {

    }

    public void Btn_Settings()
    {
        SetControls(false);
        menuGroup.controls.Disable();

        settingsMenu.Toggle();
    }

    public void Btn_RestartLvl()
    {
        disableAllFunctions = true;
        sceneController.Scene_RestartLevel();
    }

    public void Btn_QuitToMainMenu()
    {
        GameObject ssRef = GameObject.FindGameObjectWithTag("MainCameraParent");
        // The scene controller is looked up again here before it is used.
        sceneController = ssRef.GetComponent<SceneController>();

        sceneController.Scene_ToCustomLevel(1, false);
    }

    public void Btn_Quit()
    {
        disableAllFunctions = true;

        Application.Quit();
    }
}
