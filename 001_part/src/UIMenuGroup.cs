/*
 * Drives keyboard and gamepad navigation over a set of menu items arranged in rows: Awake wires
 * MenuInputActions callbacks to direction and confirm handlers, which move selectedItemIndex
 * within the current row or jump to the nearest item in a neighbouring row (selectedMenuItemIndex
 * picks the row). A pressed direction moves once and then starts a repeat coroutine. When
 * confirmHold is set, a held confirm fills sliderConfirm and confirms once it reaches its maximum.
 * A separate coroutine watches the analog stick and stops the repeat once the stick falls back
 * inside deadzoneBugLimit. SelectItem re-parents the selection frame onto the chosen item and
 * plays navigation sounds through menuParent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIMenuGroup : MonoBehaviour
{
    /// <summary>
    /// Row index at or below which moving up to a previous row is blocked; with -1 no row is ever
    /// at or below it, so nothing is blocked.
    /// </summary>
    [HideInInspector]
    public int manualBorderIndexUp_Parent = -1;
    /// <summary>
    /// Moving down is blocked when the next row index would reach this value; 9999 leaves any
    /// smaller row list unblocked.
    /// </summary>
    [HideInInspector]
    public int manualBorderIndexDown_Parent = 9999;
    /// <summary>
    /// Unscaled seconds a direction must be held before repeating starts; the first step already
    /// happens on the press itself.
    /// </summary>
    private float holdTime_BeforeStart = 0.25f;
    /// <summary>
    /// Unscaled seconds between repeated steps, so after 0.25 s a held direction advances one item
    /// every 0.1 s.
    /// </summary>
    private float holdTime_BetweenEachItem = 0.1f;
    /// <summary>
    /// Slider units added per confirm-hold tick; on a 0 to 100 slider, 2 per tick needs at least 50
    /// ticks of at least 0.01 s each.
    /// </summary>
    private float confirmHoldIncreaseSpeed = 2;

    [Header("Navigation Type")]
    [SerializeField] private UI_NavigationType navigationType;
    /// <summary>
    /// Item selected when the group is enabled, used only if the first row has more items than this
    /// index.
    /// </summary>
    [SerializeField] private int defaultIndex;
    /// <summary>
    /// When true, enables after the first one keep the previous row and item instead of resetting
    /// to defaultIndex.
    /// </summary>
    [SerializeField] private bool dontUpdateSelectedItemOnEnable;

    [Header("Parent")]
    public UIMenu menuParent;

    [Header("Child")]
    [Tooltip("Use for one dimension list (OneRow or OneColumn).")]
    public List<UIMenuItem> listMenuItems;
    /// <summary>
    /// Each entry is one row; OneRow and OneColumn groups keep their items in entry 0, moved there
    /// by Awake.
    /// </summary>
    [Tooltip("Use for multiple dimension list.")]
    public List<UIMenuItems> listMenuItems_Multiple;
    /// <summary>
    /// When non-empty, this replaces listMenuItems_Multiple for every lookup in
    /// Get_SelectedMenuItems and for the row limit in GoDown_Parent.
    /// </summary>
    [HideInInspector]
    public List<UIMenuItems> listMenuItems_Multiple_Override;
    [SerializeField] private List<UIMenuItem> listMenuItems_ExcludeOnConsoles;

    public UIMenuInputsParent menuInputsParent;

    [Header("Child - Selection Frame")]
    [SerializeField] private RectTransform selectionFrame;

    [Header("Menu Inputs")]
    [SerializeField] private bool menuInputsDeactiveOnStart;

    [Header("Confirm")]
    [SerializeField] private bool confirmDeactiveOnMenu;
    [Tooltip("Confirm needs to be hold.")]
    [SerializeField] private bool confirmHold;
    /// <summary>
    /// External gate read by InputAction_Confirm; while false, confirm presses are ignored.
    /// </summary>
    [HideInInspector]
    public bool confirmAllowed = true;
    /// <summary>
    /// Turns the group into a single confirm button: all direction input and selection are ignored,
    /// and Confirm only invokes event_ConfirmCustom.
    /// </summary>
    [SerializeField] private bool confirmOnly;

    [Header("Confirm - Slider")]
    [SerializeField] private Slider sliderConfirm;
    [SerializeField] private Image sliderConfirm_Bg;
    [SerializeField] private UITextItem sliderConfirm_Text;

    [Header("Confirm - Input")]
    [SerializeField] private bool confirm_isInputForced;
    [SerializeField] private InputType confirm_forcedInputType;

    [Header("Event")]
    [SerializeField] private UnityEvent event_OnMove;
    [SerializeField] private UnityEvent event_ConfirmHoldUpdate;
    [SerializeField] private UnityEvent event_ConfirmCustom;

    /// <summary>
    /// Row index into the override or multiple list.
    /// </summary>
    [HideInInspector]
    public int selectedMenuItemIndex;
    /// <summary>
    /// Item index within the row chosen by selectedMenuItemIndex.
    /// </summary>
    [HideInInspector]
    public int selectedItemIndex;

    [HideInInspector]
    public MenuInputActions controls;

    private Animator animSelectionFrame;
    private Rect rectSelectionFrame;

    private Coroutine coroutine_Hold;
    /// <summary>
    /// Direction of the running repeat; Vector2.zero marks a confirm-hold. Coroutine_Hold_Stop
    /// compares released directions against it.
    /// </summary>
    private Vector2 holdDirection = Vector2.zero;
    /// <summary>
    /// True while a confirm-hold is filling the slider; tells Coroutine_Hold_Stop and
    /// BeforeNavigation to reset the slider.
    /// </summary>
    private bool confirmOnHold;

    /// <summary>
    /// Handle of the analog watcher; non-null means one is already running, so AnalogCancelControl
    /// starts no second one.
    /// </summary>
    private Coroutine coroutine_AnalogCancelControl;
    /// <summary>
    /// Absolute stick axis value at or beyond which the stick counts as held in a direction.
    /// </summary>
    private float deadzoneBugLimit = 0.7f;

    /// <summary>
    /// Buying sound started by a confirm-hold in upgrade menus, kept so it can be stopped on cancel
    /// or restart.
    /// </summary>
    private FMOD.Studio.EventInstance soundInstance_ConfirmHold;

    /// <summary>
    /// Set at the end of the first OnEnable so dontUpdateSelectedItemOnEnable only takes effect on
    /// later enables.
    /// </summary>
    private bool initialized;

    [System.Serializable]
    public class UIMenuItems
    {
        public List<UIMenuItem> listMenuItems;
    }

    private void Awake()
    {
        // Set from prefab
        if (selectionFrame != null)
        {
            // Animator that Feedback_Confirm triggers with "confirm".
            animSelectionFrame = selectionFrame.GetComponent<Animator>();
            rectSelectionFrame = selectionFrame.rect;
        }

        // Exception
        if (navigationType == UI_NavigationType.OneRow || navigationType == UI_NavigationType.OneColumn)
        {
            // Single-dimension items are moved into row 0 of listMenuItems_Multiple so every
            // lookup goes through Get_SelectedMenuItems; an authored multiple list takes
            // precedence and is left untouched.
            if (listMenuItems.Count > 0 && listMenuItems_Multiple.Count <= 0)
            {
                listMenuItems_Multiple.Add(new UIMenuItems());
                listMenuItems_Multiple[0].listMenuItems = new List<UIMenuItem>(listMenuItems);
                listMenuItems.Clear();
            }
        }

        // Assign Controls
        controls = new MenuInputActions();
        // A press passes startHold true, so it may wrap at the row ends and also starts the repeat
        // for that direction.
        controls.menu.up.performed += ctx => InputAction_Up(true);
        controls.menu.down.performed += ctx => InputAction_Down(true);
        controls.menu.left.performed += ctx => InputAction_Left(true);
        controls.menu.right.performed += ctx => InputAction_Right(true);
        // Releasing a direction stops the repeat only if it matches the direction being repeated;
        // see Coroutine_Hold_Stop.
        controls.menu.up.canceled += ctx => Coroutine_Hold_Stop(Vector2.up, false);
        controls.menu.down.canceled += ctx => Coroutine_Hold_Stop(Vector2.down, false);
        controls.menu.left.canceled += ctx => Coroutine_Hold_Stop(Vector2.left, false);
        controls.menu.right.canceled += ctx => Coroutine_Hold_Stop(Vector2.right, false);
        controls.menu.confirm.performed += ctx => InputAction_Confirm();
        // Releasing confirm passes Vector2.zero, which always passes the direction test, so a
        // half-filled confirm-hold is cancelled.
        controls.menu.confirm.canceled += ctx => Coroutine_Hold_Stop(Vector2.zero, false);
    }

    private void OnEnable()
    {
        // Reselection always runs on the first enable and on later enables unless
        // dontUpdateSelectedItemOnEnable is set.
        if (initialized == false || dontUpdateSelectedItemOnEnable == false)
        {
            // The row is reset before the bounds check because Get_SelectedMenuItems reads
            // selectedMenuItemIndex.
            selectedMenuItemIndex = 0;

            // If defaultIndex is beyond the row, selectedItemIndex keeps its old value; the
            // opening selection plays no sound.
            if (Get_SelectedMenuItems().Count > defaultIndex)
            {
                SelectItem(defaultIndex, false);
            }
        }

        // Input is live only while the object is enabled; OnDisable turns it off again.
        Controls_Set(true);

        if (menuInputsParent != null && menuInputsDeactiveOnStart == false)
        {
            menuInputsParent.gameObject.SetActive(true);
        }

        initialized = true;
    }

    private void OnDisable()
    {
        Controls_Set(false);
    }

    /// <summary>
    /// Returns the row at selectedMenuItemIndex from the override list if it has rows, else from
    /// listMenuItems_Multiple. If both are empty, a new empty list is returned, so changes made to
    /// it are not kept. Callers must keep selectedMenuItemIndex inside the list in use.
    /// </summary>
    public List<UIMenuItem> Get_SelectedMenuItems()
    {
        if (listMenuItems_Multiple_Override.Count > 0)
        {
            return listMenuItems_Multiple_Override[selectedMenuItemIndex].listMenuItems;
        }
        else if (listMenuItems_Multiple.Count > 0)
        {
            return listMenuItems_Multiple[selectedMenuItemIndex].listMenuItems;
        }

        return new List<UIMenuItem>();
    }

    public void Controls_Set(bool state)
    {
        if (state == true)
        {
            controls.Enable();
        }
        else
        {
            controls.Disable();
        }
    }

    /// <summary>
    /// Applies the state after 0.1 s of unscaled time, so it still runs while Time.timeScale is 0.
    /// </summary>
    public void Controls_Set_Delayed(bool state)
    {
        StartCoroutine(Corotuine_Controls_Set_Delayed(state));
    }
    private IEnumerator Corotuine_Controls_Set_Delayed(bool state)
    {
        yield return new WaitForSecondsRealtime(0.1f);
        Controls_Set(state);
    }

    // Input
    private void BeforeNavigation()
    {
        if (confirmOnHold == false)
        {
            return;
        }

        ConfirmSliderValue_Set(0);
        confirmOnHold = false;
    }
    /// <summary>
    /// OneRow groups ignore vertical input. LeftToRight and OneColumn move within the row; other
    /// types move to the previous row. A press (startHold true) may wrap and starts the repeat; a
    /// repeat step (false) does not wrap and only starts the analog watcher.
    /// </summary>
    private void InputAction_Up(bool startHold)
    {
        if (confirmOnly)
        {
            return;
        }

        if (navigationType == UI_NavigationType.OneRow)
        {
            return;
        }

        BeforeNavigation();

        if (navigationType == UI_NavigationType.LeftToRight || navigationType == UI_NavigationType.OneColumn)
        {
            GoUp(startHold);
        }
        else
        {
            GoUp_Parent(startHold);
        }

        if (startHold)
        {
            Coroutine_Hold_Start(Vector2.up);
        }
        else
        {
            AnalogCancelControl();
        }
    }
    private void InputAction_Down(bool startHold)
    {
        if (confirmOnly)
        {
            return;
        }

        if (navigationType == UI_NavigationType.OneRow)
        {
            return;
        }

        BeforeNavigation();

        if (navigationType == UI_NavigationType.LeftToRight || navigationType == UI_NavigationType.OneColumn)
        {
            GoDown(startHold);
        }
        else
        {
            GoDown_Parent(startHold);
        }

        if (startHold)
        {
            Coroutine_Hold_Start(Vector2.down);
        }
        else
        {
            AnalogCancelControl();
        }
    }
    private void InputAction_Left(bool startHold)
    {
        if (confirmOnly)
        {
            return;
        }

        // In OneColumn groups, left only adjusts sliders and Horizontal items; on any other item
        // it does nothing.
        if (navigationType == UI_NavigationType.OneColumn)
        {
            if (Get_SelectedMenuItems()[selectedItemIndex].IsSlider() == false && Get_SelectedMenuItems()[selectedItemIndex].menuItemType != UIMenuItem.MenuItemType.Horizontal)
            {
                return;
            }
        }

        BeforeNavigation();

        // Sliders are checked first, so an item with a slider steps its value even if its type is
        // Horizontal.
        if (Get_SelectedMenuItems()[selectedItemIndex].IsSlider())
        {
            if (Get_SelectedMenuItems()[selectedItemIndex].available == false)
            {
                return;
            }

            Get_SelectedMenuItems()[selectedItemIndex].SliderValueUpdate_Left();
        }
        else if (Get_SelectedMenuItems()[selectedItemIndex].menuItemType == UIMenuItem.MenuItemType.Horizontal)
        {
            if (Get_SelectedMenuItems()[selectedItemIndex].available == false)
            {
                return;
            }

            Confirm_Left();
            // Horizontal items change once per press: clearing startHold skips the repeat.
            startHold = false;
        }
        else if (navigationType == UI_NavigationType.TopToDown || navigationType == UI_NavigationType.OneRow)
        {
            GoUp(startHold);
        }
        else
        {
            GoUp_Parent(startHold);
        }

        if (startHold)
        {
            Coroutine_Hold_Start(Vector2.left);
        }
        else
        {
            AnalogCancelControl();
        }
    }
    /// <summary>
    /// Mirrors InputAction_Left: it steps sliders up, calls Confirm_Right on Horizontal items, and
    /// moves to the next item or row.
    /// </summary>
    private void InputAction_Right(bool startHold)
    {
        if (confirmOnly)
        {
            return;
        }

        if (navigationType == UI_NavigationType.OneColumn)
        {
            if (Get_SelectedMenuItems()[selectedItemIndex].IsSlider() == false && Get_SelectedMenuItems()[selectedItemIndex].menuItemType != UIMenuItem.MenuItemType.Horizontal)
            {
                return;
            }
        }

        BeforeNavigation();

        if (Get_SelectedMenuItems()[selectedItemIndex].IsSlider())
        {
            if (Get_SelectedMenuItems()[selectedItemIndex].available == false)
            {
                return;
            }

            Get_SelectedMenuItems()[selectedItemIndex].SliderValueUpdate_Right();
        }
        else if (Get_SelectedMenuItems()[selectedItemIndex].menuItemType == UIMenuItem.MenuItemType.Horizontal)
        {
            if (Get_SelectedMenuItems()[selectedItemIndex].available == false)
            {
                return;
            }

            Confirm_Right();
            startHold = false;
        }
        else if (navigationType == UI_NavigationType.TopToDown || navigationType == UI_NavigationType.OneRow)
        {
            GoDown(startHold);
        }
        else
        {
            GoDown_Parent(startHold);
        }

        if (startHold)
        {
            Coroutine_Hold_Start(Vector2.right);
        }
        else
        {
            AnalogCancelControl();
        }
    }
    /// <summary>
    /// Checks run in order: the group-level block, the external gate, an empty row, an unavailable
    /// item (both skipped in confirmOnly mode), and a forced input device. Only then does it
    /// confirm at once or start the hold.
    /// </summary>
    private void InputAction_Confirm()
    {
        if (confirmDeactiveOnMenu)
        {
            return;
        }
        else if (confirmAllowed == false)
        {
            return;
        }
        else if (confirmOnly == false && Get_SelectedMenuItems().Count <= 0)
        {
            return;
        }
        else if (confirmOnly == false && Get_SelectedMenuItems()[selectedItemIndex].available == false)
        {
            return;
        }
        else if (confirm_isInputForced && confirm_forcedInputType != Singleton<InputDeviceChangeHandler>.Instance.GetLatestDevice())
        {
            return;
        }
        else if (confirmHold == false)
        {
            Confirm();
        }
        else
        {
            Coroutine_ConfirmHold_Start();
        }
    }

    // Navigation - Hold
    private void Coroutine_Hold_Start(Vector2 holdDirection)
    {
        if (coroutine_Hold != null)
        {
            StopCoroutine(coroutine_Hold);
        }

        this.holdDirection = holdDirection;

        coroutine_Hold = StartCoroutine(Coroutine_Hold(holdDirection));

        AnalogCancelControl();
    }
    /// <summary>
    /// Stops the current hold. A release of a different direction is ignored unless deadzoneFix is
    /// set (from the analog watcher) or the direction is zero (confirm release). Example: hold up,
    /// then press down; the repeat is now down, and releasing up returns early, so the down repeat
    /// keeps running.
    /// </summary>
    private void Coroutine_Hold_Stop(Vector2 holdDirection, bool deadzoneFix)
    {
        if (coroutine_Hold == null)
        {
            return;
        }

        // If opposite direction is performed, don't stop.
        if (holdDirection != this.holdDirection)
        {
            if (holdDirection != Vector2.zero)
            {
                if (deadzoneFix == false)
                {
                    return;
                }
            }
        }

        // Reset slider values for Confirm_Hold
        if (confirmOnHold)
        {
            float tmp_confirmHoldValue = 0;
            if (sliderConfirm != null)
            {
                tmp_confirmHoldValue = sliderConfirm.value;
                ConfirmSliderValue_Set(sliderConfirm.minValue);
            }
            confirmOnHold = false;

            if (tmp_confirmHoldValue > 0 && tmp_confirmHoldValue < 100 && menuParent != null && menuParent.menuType == MenuType.Upgrade)
            {
                menuParent.sceneController.soundScript.StopEventInstance(soundInstance_ConfirmHold);
                menuParent.sceneController.soundScript.Play_UI_MenuUpgrade_Cancel();
            }
        }

        // The analog watcher is stopped together with the hold, since it exists only to end that
        // hold.
        AnalogCancelControl_Stop();

        StopCoroutine(coroutine_Hold);
        coroutine_Hold = null;
    }
    /// <summary>
    /// Waits holdTime_BeforeStart and then calls the matching handler with startHold false every
    /// holdTime_BetweenEachItem. Those steps never wrap, so a repeat stops advancing at the row
    /// ends. The loop ends only when Coroutine_Hold_Stop stops it.
    /// </summary>
    private IEnumerator Coroutine_Hold(Vector2 holdDirection)
    {
        yield return new WaitForSecondsRealtime(holdTime_BeforeStart);

        while (true)
        {
            if (holdDirection == Vector2.up)
            {
                InputAction_Up(false);
            }
            else if (holdDirection == Vector2.down)
            {
                InputAction_Down(false);
            }
            else if (holdDirection == Vector2.left)
            {
                InputAction_Left(false);
            }
            else if (holdDirection == Vector2.right)
            {
                InputAction_Right(false);
            }

            yield return new WaitForSecondsRealtime(holdTime_BetweenEachItem);
        }
    }
    /// <summary>
    /// Replaces any repeat and restarts the buying sound in upgrade menus. Setting holdDirection to
    /// zero means direction releases no longer match, so only a confirm release or the analog
    /// watcher ends the fill.
    /// </summary>
    private void Coroutine_ConfirmHold_Start()
    {
        if (coroutine_Hold != null)
        {
            StopCoroutine(coroutine_Hold);
        }

        if (menuParent != null && menuParent.menuType == MenuType.Upgrade)
        {
            menuParent.sceneController.soundScript.StopEventInstance(soundInstance_ConfirmHold);
            soundInstance_ConfirmHold = menuParent.sceneController.soundScript.Play_UI_MenuUpgrade_Buying();
        }

        holdDirection = Vector2.zero;
        confirmOnHold = true;
        coroutine_Hold = StartCoroutine(Coroutine_ConfirmHold());
    }
    /// <summary>
    /// Each tick adds confirmHoldIncreaseSpeed until the next value would reach maxValue. Example:
    /// max 100, speed 2, value 98 gives 100, which is at least 100, so it confirms. The slider is
    /// reset to its minimum before Coroutine_Hold_Stop reads it, so with a minimum of 0 no cancel
    /// sound plays.
    /// </summary>
    private IEnumerator Coroutine_ConfirmHold()
    {
        while (true)
        {
            float nextSliderValue = sliderConfirm.value + confirmHoldIncreaseSpeed;

            if (nextSliderValue >= sliderConfirm.maxValue)
            {
                ConfirmSliderValue_Set(sliderConfirm.minValue);
                Confirm();
                break;
            }

            ConfirmSliderValue_Set(nextSliderValue);
            yield return new WaitForSecondsRealtime(0.01f);
        }

        Coroutine_Hold_Stop(Vector2.zero, false);
    }

    // Navigation
    private void GoUp(bool startHold)
    {
        // Border Check
        if (selectedItemIndex - 1 < 0)
        {
            if (startHold == false)
            {
                return;
            }

            selectedItemIndex = Get_SelectedMenuItems().Count;
        }

        // Set Selection
        selectedItemIndex--;
        SelectItem(selectedItemIndex);
    }
    /// <summary>
    /// Moves to the previous row, blocked at row 0 or at manualBorderIndexUp_Parent. It picks the
    /// item in that row whose world position is nearest to the current item; ties keep the earlier
    /// index because the comparison is strict.
    /// </summary>
    private void GoUp_Parent(bool startHold)
    {
        // Border Check
        if (selectedMenuItemIndex <= 0)
        {
            return;
        }
        else if (selectedMenuItemIndex <= manualBorderIndexUp_Parent)
        {
            return;
        }

        // Get Current Item
        UIMenuItem tmp_selectedItem = Get_SelectedMenuItems()[selectedItemIndex];

        // Get Closest Item
        selectedMenuItemIndex--;

        float tmp_distance = 999999;
        int tmp_index = -1;

        for (int i = 0; i < Get_SelectedMenuItems().Count; i++)
        {
            float distance = Vector2.Distance(tmp_selectedItem.transform.position, Get_SelectedMenuItems()[i].transform.position);

            if (distance < tmp_distance)
            {
                tmp_distance = distance;
                tmp_index = i;
            }
        }
        selectedItemIndex = tmp_index;

        // Select Item
        SelectItem(selectedItemIndex);
    }

    private void GoDown(bool startHold)
    {
        // Border Check
        if (selectedItemIndex + 1 >= Get_SelectedMenuItems().Count)
        {
            if (startHold == false)
            {
                return;
            }

            selectedItemIndex = -1;
        }

        // Set Selection
        selectedItemIndex++;
        SelectItem(selectedItemIndex);
    }
    private void GoDown_Parent(bool startHold)
    {
        // Border Check
        if (listMenuItems_Multiple_Override.Count > 0)
        {
            if (selectedMenuItemIndex + 1 >= listMenuItems_Multiple_Override.Count)
            {
                return;
            }
            else if (selectedMenuItemIndex + 1 >= manualBorderIndexDown_Parent)
            {
                return;
            }
        }
        else
        {
            if (selectedMenuItemIndex + 1 >= listMenuItems_Multiple.Count)
            {
                return;
            }
            else if (selectedMenuItemIndex + 1 >= manualBorderIndexDown_Parent)
            {
                return;
            }
        }

        // Get Current Item
        UIMenuItem tmp_selectedItem = Get_SelectedMenuItems()[selectedItemIndex];

        // Get Closest Item
        selectedMenuItemIndex++;

        float tmp_distance = 999999;
        int tmp_index = -1;

        for (int i = 0; i < Get_SelectedMenuItems().Count; i++)
        {
            float distance = Vector2.Distance(tmp_selectedItem.transform.position, Get_SelectedMenuItems()[i].transform.position);

            if (distance < tmp_distance)
            {
                tmp_distance = distance;
                tmp_index = i;
            }
        }
        selectedItemIndex = tmp_index;

        // Select Item
        SelectItem(selectedItemIndex);
    }

    /// <summary>
    /// Updates the index, moves the frame, and fires event_OnMove. When soundOn is true, it also
    /// plays the navigate sound through menuParent, using the upgrade variant in upgrade menus.
    /// </summary>
    public void SelectItem(int index, bool soundOn = true)
    {
        if (confirmOnly)
        {
            return;
        }

        // Index
        selectedItemIndex = index;

        // Visual
        SelectItem(Get_SelectedMenuItems()[index]);

        // UnityEvent - OnHover
        event_OnMove?.Invoke();

        // Sound
        if (soundOn)
        {
            if (menuParent != null)
            {
                menuParent.SetInitials();

                if (menuParent.menuType == MenuType.Upgrade)
                {
                    menuParent.soundController.Play_UI_MenuUpgrade_Navigate();
                }
                else
                {
                    menuParent.soundController.Play_UI_Menu_Navigate();
                }
            }
        }
    }
    /// <summary>
    /// Re-parents the selection frame under the item and zeroes its local and anchored position so
    /// it follows that item. It then activates the frame and fires the item's hover event.
    /// </summary>
    private void SelectItem(UIMenuItem menuItem)
    {
        if (confirmOnly)
        {
            return;
        }

        if (selectionFrame == null)
        {
            return;
        }
        else if (menuItem == null)
        {
            return;
        }

        // Pos
        selectionFrame.transform.SetParent(menuItem.transform);
        selectionFrame.transform.localPosition = Vector3.zero;
        selectionFrame.anchoredPosition = Vector3.zero;
        selectionFrame.gameObject.SetActive(true);

        // UnityEvent - OnHover
        menuItem.event_OnHover?.Invoke();
    }

    /// <summary>
    /// Outside confirmOnly mode, only Confirm and Checkbox items respond here; Horizontal items
    /// respond through Confirm_Left and Confirm_Right.
    /// </summary>
    private void Confirm()
    {
        // Confirm Only - Event
        if (confirmOnly)
        {
            event_ConfirmCustom?.Invoke();
            return;
        }

        // MenuItem
        UIMenuItem selectedMenuItem = Get_SelectedMenuItems()[selectedItemIndex];

        if (selectedMenuItem == null)
        {
            return;
        }
        else if (selectedMenuItem.menuItemType != UIMenuItem.MenuItemType.Confirm && selectedMenuItem.menuItemType != UIMenuItem.MenuItemType.Checkbox)
        {
            return;
        }

        // Confirm
        Get_SelectedMenuItems()[selectedItemIndex].Confirm();

        // Feedback
        Feedback_Confirm(selectedMenuItem);
    }
    /// <summary>
    /// Called only from InputAction_Left after its type and availability checks; the type is
    /// checked again here before the event fires.
    /// </summary>
    private void Confirm_Left()
    {
        // MenuItem
        UIMenuItem selectedMenuItem = Get_SelectedMenuItems()[selectedItemIndex];

        if (selectedMenuItem == null)
        {
            return;
        }
        else if (selectedMenuItem.menuItemType != UIMenuItem.MenuItemType.Horizontal)
        {
            return;
        }

        // Confirm Left
        Get_SelectedMenuItems()[selectedItemIndex].Confirm_Left();

        // Feedback
        Feedback_Confirm(selectedMenuItem);
    }
    private void Confirm_Right()
    {
        // MenuItem
        UIMenuItem selectedMenuItem = Get_SelectedMenuItems()[selectedItemIndex];

        if (selectedMenuItem == null)
        {
            return;
        }
        else if (selectedMenuItem.menuItemType != UIMenuItem.MenuItemType.Horizontal)
        {
            return;
        }

        // Confirm Right
        Get_SelectedMenuItems()[selectedItemIndex].Confirm_Right();

        // Feedback
        Feedback_Confirm(selectedMenuItem);
    }

    /// <summary>
    /// Plays the confirm animation. In upgrade menus it plays the buy sound; elsewhere only
    /// Horizontal and Checkbox items get the slider sound, and plain Confirm items stay silent.
    /// </summary>
    public void Feedback_Confirm(UIMenuItem selectedMenuItem)
    {
        animSelectionFrame.SetTrigger("confirm");

        if (menuParent != null)
        {
            if (menuParent.menuType == MenuType.Upgrade)
            {
                menuParent.soundController.Play_UI_MenuUpgrade_Buy();
            }
            else
            {
                if (selectedMenuItem.menuItemType == UIMenuItem.MenuItemType.Horizontal || selectedMenuItem.menuItemType == UIMenuItem.MenuItemType.Checkbox)
                {
                    menuParent.soundController.Play_UI_Menu_Slider();
                }
            }
        }
    }

    /// <summary>
    /// Clamps to the slider's range and fires event_ConfirmHoldUpdate on every change, including
    /// resets, so listeners track the fill.
    /// </summary>
    private void ConfirmSliderValue_Set(float value)
    {
        if (sliderConfirm == null)
        {
            return;
        }

        if (value > sliderConfirm.maxValue)
        {
            value = sliderConfirm.maxValue;
        }
        else if (value < sliderConfirm.minValue)
        {
            value = sliderConfirm.minValue;
        }

        sliderConfirm.value = value;

        event_ConfirmHoldUpdate?.Invoke();
    }

    /// <summary>
    /// The index refers to the current row.
    /// </summary>
    public void SetActive(int index, bool state)
    {
        Get_SelectedMenuItems()[index].gameObject.SetActive(state);
    }

    /// <summary>
    /// Keeps the background and text RGB and sets alpha to 1; the Half variant uses 0.1.
    /// </summary>
    public void SliderConfirm_Visibility_Full()
    {
        if (sliderConfirm == null)
        {
            return;
        }

        sliderConfirm_Text.SetInitials();

        var tmp_bgColor = new Color(sliderConfirm_Bg.color.r, sliderConfirm_Bg.color.g, sliderConfirm_Bg.color.b, 1);
        var tmp_txtColor = new Color(sliderConfirm_Text.txtPro.color.r, sliderConfirm_Text.txtPro.color.g, sliderConfirm_Text.txtPro.color.b, 1);

        sliderConfirm_Bg.color = tmp_bgColor;
        sliderConfirm_Text.txtPro.color = tmp_txtColor;
    }
    public void SliderConfirm_Visibility_Half()
    {
        if (sliderConfirm == null)
        {
            return;
        }

        sliderConfirm_Text.SetInitials();

        var tmp_bgColor = new Color(sliderConfirm_Bg.color.r, sliderConfirm_Bg.color.g, sliderConfirm_Bg.color.b, 0.1f);
        var tmp_txtColor = new Color(sliderConfirm_Text.txtPro.color.r, sliderConfirm_Text.txtPro.color.g, sliderConfirm_Text.txtPro.color.b, 0.1f);

        sliderConfirm_Bg.color = tmp_bgColor;
        sliderConfirm_Text.txtPro.color = tmp_txtColor;
    }

    /// <summary>
    /// Removes from the current row only; selectedItemIndex is not changed here.
    /// </summary>
    public void RemoveItem(int index)
    {
        Get_SelectedMenuItems().RemoveAt(index);
    }

    // One Dimension Navigation Analog Bug - HOT FIX!
    private void AnalogCancelControl()
    {
        if (coroutine_AnalogCancelControl != null)
        {
            return;
        }

        coroutine_AnalogCancelControl = StartCoroutine(Coroutine_AnalogCancelControl());
    }
    /// <summary>
    /// Reads the stick once; if no axis is beyond ±deadzoneBugLimit, it ends at once. Otherwise it
    /// polls each frame until both axes are back inside, then stops the hold with deadzoneFix set
    /// so no direction match is needed. Example: the stick at (0.9, 0) starts the wait, and (0.3,
    /// 0) ends it.
    /// </summary>
    private IEnumerator Coroutine_AnalogCancelControl()
    {
        Vector2 analogValues = controls.menu.analog.ReadValue<Vector2>();

        if (analogValues.x >= deadzoneBugLimit || analogValues.y >= deadzoneBugLimit || analogValues.x <= -deadzoneBugLimit || analogValues.y <= -deadzoneBugLimit)
        {
            while (true)
            {
                analogValues = controls.menu.analog.ReadValue<Vector2>();

                if (analogValues.x < deadzoneBugLimit && analogValues.y < deadzoneBugLimit && analogValues.x > -deadzoneBugLimit && analogValues.y > -deadzoneBugLimit)
                {
                    break;
                }

                yield return null;
            }

            Coroutine_Hold_Stop(analogValues, true);
        }

        coroutine_AnalogCancelControl = null;
    }
    /// <summary>
    /// Cancels the watcher and clears its handle so AnalogCancelControl can start a new one.
    /// </summary>
    private void AnalogCancelControl_Stop()
    {
        if (coroutine_AnalogCancelControl == null)
        {
            return;
        }

        StopCoroutine(coroutine_AnalogCancelControl);
        coroutine_AnalogCancelControl = null;
    }
}
