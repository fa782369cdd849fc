/*
 * Opens the upgrade menu through the scene controller, which is found once by tag. One entry opens
 * the menu for buying. The other opens it without buying and then moves the tabs one step left.
 */
using UnityEngine;

public class UpgradeMenuShortcut : MonoBehaviour
{
    SceneController sceneController;

    private void SetInitials()
    {
        if (sceneController != null) return;

        GameObject gameObject = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = gameObject.GetComponent<SceneController>();
    }

    #region Public

    /// <summary>
    /// This open the upgrade shop with buy as true (confirm button = buy tool)
    /// </summary>
    public void UpgradeUI_Open()
    {
        SetInitials();
        // buyStateActive is set before the toggle so the menu opens in the chosen mode.
        sceneController.uiController.menuParent.upgradeMenu.buyStateActive = true;
        sceneController.uiController.menuParent.ToggleMeMenu_Upgrade();
    }

    public void UpgradeUI_Open_Upgrade()
    {
        SetInitials();
        sceneController.uiController.menuParent.upgradeMenu.buyStateActive = false;
        sceneController.uiController.menuParent.ToggleMeMenu_Upgrade();
        sceneController.uiController.menuParent.upgradeMenu.menuTabs.Navigate_Left();
    }

    #endregion
}
