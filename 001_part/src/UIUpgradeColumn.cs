/*
 * Shows whether one upgrade tier column is open by comparing the saved total upgrade count with
 * upgradeUnlockCount whenever the column is enabled or SetData is called. A locked column dims its
 * tier label and shows a progress counter. Unlocking hides the lock image and counter, shows the
 * column and plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradeColumn : MonoBehaviour
{
    #region Detail
    [Header("Detail")]
    public int tierLvl;
    public int upgradeUnlockCount;
    public int menuColumnStartIndex;
    #endregion

    #region Components
    [Header("Parent")]
    [SerializeField] UIUpgradeColumnParent columnParent;
    [Header("Child")]
    [SerializeField] UITextItem txtTierLvl;
    [SerializeField] UITextItem txtLockState;
    [SerializeField] Image imgLocked;
    #endregion

    #region Hystory
    [HideInInspector] public bool unlocked = false;
    #endregion

    #region GENERAL
    private void OnEnable()
    {
        SetData();
    }
    public void SetData()
    {
        // Unlocking is one-way: once unlocked, later calls return at once. This also stops the
        // OnEnable fired by HideState_SetVisibility(false) below from running the unlock a second
        // time.
        if (unlocked)
        {
            return;
        }

        txtTierLvl.SetInitials();
        txtLockState.SetInitials();

        int upgradeCount = SaveSystem.Load_Upgrade().TotalUpgradeCount();
        if (upgradeCount >= upgradeUnlockCount)
        {
            //Unlock col
            unlocked = true;
            imgLocked.gameObject.SetActive(false);
            txtTierLvl.txtPro.color = new Color(txtTierLvl.txtPro.color.r, txtTierLvl.txtPro.color.g, txtTierLvl.txtPro.color.b, 1f);
            LockState_SetVisibility(false);
            HideState_SetVisibility(false);
            if (gameObject.activeInHierarchy)
            {
                columnParent.menuGroup.menuParent.sceneController.soundScript.Play_UI_MenuUpgrade_ColumnUnlock();
            }
        }
        else
        {
            //Lock col
            unlocked = false;
            imgLocked.gameObject.SetActive(true);
            txtTierLvl.txtPro.color = new Color(txtTierLvl.txtPro.color.r, txtTierLvl.txtPro.color.g, txtTierLvl.txtPro.color.b, 0.1f);
            // Shows progress such as 3/5 when three upgrades are owned and five are needed.
            txtLockState.SetText($"{upgradeCount}/{upgradeUnlockCount}", true);
        }
    }
    public void LockState_SetVisibility(bool state)
    {
        txtLockState.gameObject.SetActive(state);
    }
    public void HideState_SetVisibility(bool state)
    {
        // The argument is inverted: true hides the column and false shows it.
        this.gameObject.SetActive(!state);
    }
    #endregion
}
