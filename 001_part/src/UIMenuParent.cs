/*
 * Keeps the pause and upgrade child menus from opening over each other. Every toggle or enable
 * request first passes CanChildMenuToggle, and DisableChildMenuControls switches off input on both
 * children.
 */
using UnityEngine;
using HawkeyeExt;
using UnityEngine.UI;

public class UIMenuParent : MonoBehaviour
{
    #region Components
    [Header("Child menus")]
    public UIPauseMenu pauseMenu;
    public UIUpgradeMenu upgradeMenu;
    #endregion

    #region GENERAL METHODS
    bool CanChildMenuToggle(UIMenu selectedMenu)
    {
        // A menu may change only when each child is either inactive or is the selected menu with
        // its controls enabled. For example, while the pause menu is open, a request to toggle the
        // upgrade menu returns false.
        if ((pauseMenu.active == false) || (selectedMenu == pauseMenu && selectedMenu.IsControlsEnabled()))
        {
            if ((upgradeMenu.active == false) || (selectedMenu == upgradeMenu && selectedMenu.IsControlsEnabled()))
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region VISIBILITY
    public void ToggleMenu_Pause()
    {
        if (CanChildMenuToggle(pauseMenu) == false)
        {
            return;
        }

        pauseMenu.Toggle();
    }
    public void ToggleMeMenu_Upgrade()
    {
        if (CanChildMenuToggle(upgradeMenu) == false)
        {
            return;
        }

        upgradeMenu.Toggle();
    }
    public void EnableMenu_Pause(bool state)
    {
        if (CanChildMenuToggle(pauseMenu) == false)
        {
            return;
        }

        pauseMenu.Enable(state);
    }
    public void DisableChildMenuControls()
    {
        pauseMenu.SetControls(false);
        upgradeMenu.SetControls(false);
    }
    #endregion
}
