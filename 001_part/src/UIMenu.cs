/*
 * Base behaviour for a pausable menu: opening and closing go through Enable, which runs OnActive
 * or OnDeactive, shows or hides uiHolder and passes the state to uiController. SetInitials gets
 * the sound and language controllers from uiController_MainMenu. Without one, it gets them from
 * the SceneController on the object tagged MainCameraParent, and it builds the input actions once.
 * The recentlyOpened flag makes Toggle, Enable and OnDeactive return for 0.1 realtime seconds
 * after an open, so repeated input within that window is ignored. Back input either closes the
 * menu or steps back through list_menuGroup, depending on disableControls and
 * canGoBackUntilFirstGroup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class UIMenu : MonoBehaviour
{
    [HideInInspector]
    public bool active;

    [HideInInspector]
    public bool menuOpened;

    [SerializeField]
    private GameObject uiHolder;
    

    [Header("Menu Group")]
    [SerializeField]
    public UIMenuGroup menuGroup;
    [SerializeField]
    public List<UIMenuGroup> list_menuGroup;
    /// <summary>
    /// Position of the visible group in list_menuGroup; back input lowers it one step at a time and
    /// never below 0.
    /// </summary>
    [HideInInspector]
    public int menuGroupIndex = 0;

    [Header("Menu Tabs")]
    public UIMenuTabs menuTabs;


    [Header("Type")]
    public MenuType menuType = MenuType.Empty;
    [SerializeField]
    private bool disableControls;
    [SerializeField, Tooltip("For multiple menu group.")]
    private bool canGoBackUntilFirstGroup;

    
    [Header("Parent")]
    [Tooltip("Null means this gameobject has parent UI menu.")]
    public UIController uiController;
    public SceneController sceneController;
    public UIController_MainMenu uiController_MainMenu;


    [Header("Event")]
    public UnityEvent event_Open;
    public UnityEvent event_Close;
    public UnityEvent event_Back;
    public UnityEvent event_Navigate;
    public UnityEvent event_Confirm;


    [HideInInspector]
    public SoundController soundController;
    [HideInInspector]
    public Language langController;



    private void Awake()
    {
        SetInitials();
    }
    /// <summary>
    /// Prevent SoundController null reference when this gameobject is deactivated from start.
    /// </summary>
    public void SetInitials()
    {
        // A set soundController marks setup as done, so later calls from OnActive return here and
        // the handlers below are subscribed only once.
        if (soundController != null)
            return;

        if (uiController_MainMenu != null)
        {
            uiController_MainMenu.SetInitials();
            soundController = uiController_MainMenu.soundController;
            langController = uiController_MainMenu.langController;
        }
        else
        {
            GameObject mainCamParent = GameObject.FindGameObjectWithTag("MainCameraParent");
            sceneController = mainCamParent.GetComponent<SceneController>();
            sceneController.SetInitials();

            soundController = sceneController.soundScript;
            langController = sceneController.langScript;
        }

        controls = new MenuInputActions();

        // Handlers are subscribed under the same condition SetControls uses to enable the actions,
        // so menus whose actions are never enabled get no back or tab handlers.
        if (!disableControls || canGoBackUntilFirstGroup)
        {
            controls.menu.back.performed += ctx => InputAction_Back();

            if (menuTabs != null)
            {
                controls.menu.tab_left.performed += ctx => menuTabs.Navigate_Left();
                controls.menu.tab_right.performed += ctx => menuTabs.Navigate_Right();
            }
        }
    }

    private MenuInputActions controls;
    private bool controlsActive;    


    /// <summary>
    /// Open
    /// </summary>
    public virtual void OnActive()
    {
        if (disableAllFunctions || recentlyOpened)
            return;

        SetInitials();

        // Cleared by Coroutine_RecentlyOpened_False after 0.1 seconds; until then Toggle, Enable
        // and OnDeactive return immediately.
        recentlyOpened = true;

        if (uiController != null)
            uiController.sceneScript.Pause(true);

        SetControls(true);


        if (menuType == MenuType.Main)
        {
            soundController.Play_UI_MenuPause_Open();
        }
        else if (menuType == MenuType.SubMenu)
        {
            soundController.Play_UI_Menu_Open();
        }
        else if (menuType == MenuType.Upgrade)
        {
            soundController.Play_UI_MenuUpgrade_Open();
        }


        // Main and Upgrade menus switch the sound controller into its menu volume state here and
        // back in OnDeactive; SubMenu leaves it alone.
        if(menuType == MenuType.Main || menuType == MenuType.Upgrade)
            soundController.UpdateVolume_MenuState(true);

        StartCoroutine (Coroutine_RecentlyOpened_False());
    }

    private IEnumerator Coroutine_RecentlyOpened_False()
    {
        // WaitForSecondsRealtime counts unscaled time, so the delay still ends when Time.timeScale
        // is 0.
        yield return new WaitForSecondsRealtime(0.1f);
        recentlyOpened = false;
    }
    /// <summary>
    /// Close
    /// </summary>
    public virtual void OnDeactive()
    {
        if (disableAllFunctions || recentlyOpened)
            return;

        recentlyOpened = false;

        if (uiController != null)
            uiController.sceneScript.Pause(false);

        SetControls(false);

        
        // Submenus play the back sound on close; every other type, Main included, plays the close
        // sound.
        if(menuType == MenuType.SubMenu)
            soundController.Play_UI_Menu_Back();
        else
            soundController.Play_UI_Menu_Close();


        if(menuType == MenuType.Main || menuType == MenuType.Upgrade)
            soundController.UpdateVolume_MenuState(false);
    }


    public virtual void SetControls(bool state)
    {
        // Menus with disableControls toggle their input actions only when back can step through
        // the menu groups; otherwise controlsActive stays false.
        if (disableControls && !canGoBackUntilFirstGroup)
            return;

        if (state)
            controls.Enable();
        else
            controls.Disable();

        // Recorded only after the actions really change, so IsControlsEnabled reports the current
        // state of the input actions.
        controlsActive = state;
    }
    public virtual void SetControls_Delayed(bool state)
    {
        StartCoroutine (Corotuine_SetControls_Delayed(state));
    }
    private IEnumerator Corotuine_SetControls_Delayed(bool state)
    {
        yield return new WaitForSecondsRealtime(0.1f);
        SetControls(state);
    }

    public bool IsControlsEnabled()
    {
        return controlsActive;
    }


    public virtual void Toggle()
    {
        if (disableAllFunctions || recentlyOpened)
            return;

        active = !active;
        Enable(active);
    }

    public virtual void Enable(bool state)
    {
        // step records how far Enable got, so the error log names the stage where an exception was
        // thrown: 0 during OnActive or OnDeactive, 1 while setting uiHolder, 2 while notifying
        // uiController.
        int step = 0;
        try
        {
            if (disableAllFunctions || recentlyOpened)
                return;

            // active is set before OnActive or OnDeactive run, so overrides already see the new
            // state.
            active = state;

            if (active)
                OnActive();
            else
                OnDeactive();

            step = 1;

            //UI Holder
            if (uiHolder != null)
                uiHolder?.SetActive(active);

            step = 2;

            if (uiController != null)
                uiController.PauseBoolState_Set_Delayed(active);

            step = 3;


            // menuOpened follows active only after every step has succeeded; an exception leaves
            // it at its previous value.
            closing = false;
            menuOpened = active;
        }
        catch (System.Exception)
        {
            Debug.LogError("ERROR: UIMenu.Enable(" + state + ") - " + gameObject.name + " - Step: " + step);
        }
    }


    /// <summary>
    /// Disables menu functions temporarily.
    /// </summary>
    protected bool closing;
    protected bool disableAllFunctions;
    protected bool recentlyOpened;


    /// <summary>
    /// Waits 0.7 scaled seconds, then closes through Toggle only if the menu is still open, so a
    /// menu closed in the meantime is not reopened.
    /// </summary>
    protected IEnumerator Coroutine_Close()
    {
        yield return new WaitForSeconds(0.7f);

        if (active)
            Toggle();
    }


    private void InputAction_Back()
    {
        // Without disableControls or group stepping, back simply closes the menu.
        if (!disableControls && !canGoBackUntilFirstGroup)
        {
            Toggle();
        }
        else
        {
            //Menus that adjustable properties of player.
            if (canGoBackUntilFirstGroup)
            {
                // Example: with index 2, group 2 is hidden and group 1 shown; at index 0 back does
                // nothing and the menu stays open.
                if (menuGroupIndex > 0)
                {
                    list_menuGroup[menuGroupIndex].gameObject.SetActive(false);
                    menuGroupIndex--;

                    list_menuGroup[menuGroupIndex].gameObject.SetActive(true);

                    soundController.Play_UI_Menu_Back();

                    event_Back?.Invoke();
                }
            }
        }
    }

    public void GoBackFromChildMenu()
    {
        //Depends on current canvas group active.
        SetControls(true);
        // The current group takes input again when groups exist, otherwise the single menuGroup.
        if (list_menuGroup.Count > 0)
            list_menuGroup[menuGroupIndex].controls.Enable();
        else
            menuGroup.controls.Enable();
    }
}
