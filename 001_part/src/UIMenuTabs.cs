/*
 * Moves a single tab selection left or right through listTabItems, with tabIndex_Cur as the only
 * selection state. Each move deselects the old tab, selects the new one and plays the parent
 * menu's slider sound.
 */
using HawkeyeExt;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMenuTabs : MonoBehaviour
{
    #region Components
    [Header("Parent")]
    [SerializeField] UIMenu menuParent;
    [Header("Child")]
    [SerializeField] List<UIMenuTabItem> listTabItems;
    [SerializeField] List<UIMenuTabItem> listTabItems_ExcludeOnConsoles;
    #endregion

    #region Hystory
    int tabIndex_Cur = 0;
    public int TabIndex
    {
        get
        {
            return tabIndex_Cur;
        }
    }
    #endregion

    #region GENERAL METHODS
    void Start()
    {
        SetInitials();
        // The first tab gets its selected look here because tabIndex_Cur starts at zero, so the
        // list must hold at least one item.
        listTabItems[tabIndex_Cur].Select_Tab();
    }
    #endregion

    #region INITIALIZATION
    bool initialized = false;
    void SetInitials()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;
    }
    #endregion

    #region NAVIGATION
    public void Navigate_Left()
    {
        SetInitials();

        // At either end the move is ignored and no sound plays, which keeps the index within
        // 0..Count-1.
        if (tabIndex_Cur <= 0)
        {
            return;
        }

        tabIndex_Cur--;

        listTabItems[tabIndex_Cur + 1].Deselect_Tab();
        listTabItems[tabIndex_Cur].Select_Tab();

        menuParent.soundController.Play_UI_Menu_Slider();
    }
    public void Navigate_Right()
    {
        SetInitials();

        if (tabIndex_Cur >= listTabItems.Count - 1)
        {
            return;
        }

        tabIndex_Cur++;

        listTabItems[tabIndex_Cur - 1].Deselect_Tab();
        listTabItems[tabIndex_Cur].Select_Tab();

        menuParent.soundController.Play_UI_Menu_Slider();
    }
    #endregion
}
