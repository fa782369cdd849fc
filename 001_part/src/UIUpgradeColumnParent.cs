/*
 * Refreshes every upgrade column in list order, keeping the first locked column visible with its
 * progress counter and hiding every later locked one. It also points the menu group's downward
 * border at the start index of the column after the first locked one, or 9999 when that column is
 * last. If no column is locked, the border is left unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradeColumnParent : MonoBehaviour
{
    #region Components
    [Header("Child")]
    [SerializeField] List<UIUpgradeColumn> listUpgradeColumns;
    [Header("Reference")]
    public UIMenuGroup menuGroup;
    #endregion

    #region SET DATA
    public void SetDatas()
    {
        bool firstLocked = false;
        for (int i = 0; i < listUpgradeColumns.Count; i++)
        {
            listUpgradeColumns[i].SetData();

            if (firstLocked == false && listUpgradeColumns[i].unlocked == false)
            {
                firstLocked = true;
                listUpgradeColumns[i].LockState_SetVisibility(true);
                listUpgradeColumns[i].HideState_SetVisibility(false);
                if (i + 1 < listUpgradeColumns.Count)
                {
                    menuGroup.manualBorderIndexDown_Parent = listUpgradeColumns[i + 1].menuColumnStartIndex;
                }
                else
                {
                    menuGroup.manualBorderIndexDown_Parent = 9999;
                }
            }
            else if (listUpgradeColumns[i].unlocked == false)
            {
                listUpgradeColumns[i].HideState_SetVisibility(true);
            }
        }
    }
    #endregion
}
