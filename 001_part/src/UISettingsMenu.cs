/*
 * Settings screen that loads saved general, video and audio values into its items on Start and
 * writes each change straight back through SaveSystem. Every change also sets the saveRequired
 * flag of its category. OnDeactive saves only the flagged categories, clears the flags, then hands
 * input back to the main menu or, without one, the pause menu. Language changes run one frame
 * later in a coroutine, difficulty and resolution move through bounded indices, and each audio
 * slider is matched to its AudioType through dicAudioVolumes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UISettingsMenu : UIMenu, IMenu
{
    [SerializeField] private UIPauseMenu pauseMenu;
    [SerializeField] private UIMainMenu mainMenu;
    private Main mainScript;


    [Header("Component")]
    [SerializeField] private UITextItem textItemLang;
    [SerializeField] private UITextItem textItemDifficulty;
    [SerializeField] private UITextItem textItemRes;
    [SerializeField] private UIMenuItem menuItem_FullScreen;
    [SerializeField] private UIMenuItem menuItem_Vsync;
    [SerializeField] private UITextItem textItemFPS; //Note: Currently not in use.

    [SerializeField] private UIMenuItem menuItem_AttackWarningUI;
    [SerializeField] private UIMenuItem menuItem_Vibration;
    [SerializeField] private UIMenuItem menuItem_ScreenShake;
    [SerializeField] private UIMenuItem menuItem_ScreenFlash;

    [Header("Audio Volume")]
    [SerializeField]
    private AudioType_UIMenuItem_Dictionary dicAudioVolumes;

    [HideInInspector]
    public bool saveRequired_General;
    [HideInInspector]
    public bool saveRequired_Video;
    [HideInInspector]
    public bool saveRequired_Audio;
    /// <summary>
    /// While true, slider change callbacks return early, so setting slider values from code does
    /// not rewrite volumes or mark audio for saving.
    /// </summary>
    private bool sliderOnChangeUpdateDisabled;


    private List<Difficulty> listDifficulty = new()
    {
        Difficulty.Easy,
        Difficulty.Normal,
        Difficulty.Hard
    };
    /// <summary>
    /// Index into listDifficulty of the shown difficulty; it is 1, Normal, until Start applies the
    /// saved value.
    /// </summary>
    private int difficultyIndex = 1;

    /// <summary>
    /// Non-null while a language change is pending; both change methods return early until the
    /// coroutine clears it.
    /// </summary>
    private Coroutine coroutine_langChange;
    

    void Start()
    {
        // Update_MenuItems is wrapped in the flag so that loading saved volumes is not treated as
        // a user change.
        sliderOnChangeUpdateDisabled = true;
        Update_MenuItems();
        sliderOnChangeUpdateDisabled = false;

        menuItem_FullScreen.CheckBox_FillState(SaveSystem.Load_Settings_Video().fullScreen);

        // A negative index leaves the resolution label and screen untouched.
        int resIndex = SettingsVideo_Static.SetResolutionIndex_FromStart();
        if (resIndex >= 0)
            Resolution_Set(resIndex);

        menuItem_Vsync.CheckBox_FillState(SaveSystem.Load_Settings_Video().vsync);

        // save is false because the value was just loaded, and only the label and index need
        // updating.
        Difficulty_Set(SaveSystem.Load_Settings_General().difficulty, false);

        menuItem_AttackWarningUI.CheckBox_FillState(SaveSystem.Load_Settings_General().attakWarningUI);
        menuItem_Vibration.CheckBox_FillState(SaveSystem.Load_Settings_General().vibration);
        menuItem_ScreenShake.CheckBox_FillState(SaveSystem.Load_Settings_General().screenShake);
        menuItem_ScreenFlash.CheckBox_FillState(SaveSystem.Load_Settings_General().screenFlash);
    }

    public void Update_MenuItems()
    {
        foreach (var key in dicAudioVolumes.Keys)
        {
            // The stored volume is scaled by 100 for the slider, e.g. 0.75 shows as 75; the change
            // handler divides by 100 on the way back.
            dicAudioVolumes[key].SliderValue_Set(SaveSystem.GetSettings_AudioVolume(key) * 100);
        }
    }

    public override void OnDeactive()
    {
        //Save
        if (saveRequired_General)
        {
            SaveSystem.Save_Settings_General();
            Singleton<InputDeviceChangeHandler>.Instance.UpdateUI();
        }
        if (saveRequired_Video)
            SaveSystem.Save_Settings_Video();
        if (saveRequired_Audio)
            SaveSystem.Save_Settings_Audio();

        // Clearing the flags means a later close with no new changes saves nothing.
        saveRequired_General = false;
        saveRequired_Video = false;
        saveRequired_Audio = false;

        // Saving happens before the base close, and the parent's GoBackFromChildMenu afterwards
        // turns the parent's input and its current group's controls back on.
        base.OnDeactive();

        if(mainMenu != null)
            mainMenu.GoBackFromChildMenu();
        else
            pauseMenu.GoBackFromChildMenu();
    }




    public void LangChange_Next()
    {
        if (coroutine_langChange != null)
            return;

        textItemLang.gameObject.SetActive(false);
        // The label stays hidden from here until the coroutine has switched the language and
        // refreshed the inputs.
        coroutine_langChange = StartCoroutine(Coroutine_LangChange(true));
    }
    public void LangChange_Prev()
    {
        if (coroutine_langChange != null)
            return;

        textItemLang.gameObject.SetActive(false);
        coroutine_langChange = StartCoroutine(Coroutine_LangChange(false));
    }
    IEnumerator Coroutine_LangChange(bool next)
    {
        yield return null;

        if (next)
            langController.Lang_Change_Next();
        else
            langController.Lang_Change_Prev();

        // Input item texts are rebuilt for the new language in this menu and, when present, in the
        // main menu.
        Refresh_MenuInputs();

        textItemLang.gameObject.SetActive(true);

        saveRequired_General = true;

        coroutine_langChange = null;
    }



    public void DifficultyChange_Prev()
    {
        // Example: at index 0 (Easy) Prev returns; at index 1 it sets Easy and the index becomes
        // 0.
        if (difficultyIndex <= 0)
            return;

        Difficulty_Set(listDifficulty[difficultyIndex - 1]);
    }
    
    public void DifficultyChange_Next()
    {
        // The upper bound is the last list index, 2 for Hard.
        if (difficultyIndex >= listDifficulty.Count - 1)
            return;

        Difficulty_Set(listDifficulty[difficultyIndex + 1]);
    }

    private void Difficulty_Set(Difficulty difficulty, bool save = true)
    {
        // The loop finds the list position of the requested difficulty to update the label and
        // difficultyIndex; a value not in the list leaves both unchanged but is still saved when
        // save is true.
        for (int i = 0; i < listDifficulty.Count; i++)
        {
            if (listDifficulty[i] == difficulty)
            {
                switch (difficulty)
                {
                    case Difficulty.Easy:
                        textItemDifficulty.SetText("DIFFICULTY_EASY");
                        break;
                    case Difficulty.Normal:
                        textItemDifficulty.SetText("DIFFICULTY_NORMAL");
                        break;
                    case Difficulty.Hard:
                        textItemDifficulty.SetText("DIFFICULTY_HARD");
                        break;
                }

                difficultyIndex = i;
                break;
            }
        }

        if (save)
        {
            SaveSystem.Save_Settings_General_Difficulty(difficulty);
            saveRequired_General = true;
        }
    }




    public void SaveCache_InputConfig()
    {
        // Input config is written only while the menu is open.
        if (!menuOpened)
            return;

        SaveSystem.Save_Settings_General_InputConfig();
        saveRequired_General = true;
    }

    public void AttackWarningUI_Toggle()
    {
        // Each toggle reads the saved value and writes its opposite, e.g. a saved true becomes
        // false; this method does not touch the check box.
        SaveSystem.Save_Settings_General_AttackWarningUI(!SaveSystem.Load_Settings_General().attakWarningUI);
        saveRequired_General = true;
    }

    public void Vibration_Toggle()
    {
        SaveSystem.Save_Settings_General_Vibration(!SaveSystem.Load_Settings_General().vibration);
        saveRequired_General = true;
    }

    public void ScreenShake_Toggle()
    {
        SaveSystem.Save_Settings_General_ScreenShake(!SaveSystem.Load_Settings_General().screenShake);
        saveRequired_General = true;
    }
    
    public void ScreenFlash_Toggle()
    {
        SaveSystem.Save_Settings_General_ScreenFlash(!SaveSystem.Load_Settings_General().screenFlash);
        saveRequired_General = true;
    }


    public void Resolution_Set(int resIndex)
    {
        SettingsVideo_Static.resCurIndex = resIndex;
        textItemRes.SetText(SettingsVideo_Static.listResolutionsStr[resIndex]);
        SettingsVideo_Static.SetResolution_FromIndex(false);

        // Main is searched once among objects tagged MainCamera and then cached; if none has it,
        // the resolution is still applied but ResolutionUpdated is skipped.
        if (mainScript == null)
        {
            GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("MainCamera");
            foreach (var go in gameObjects)
            {
                mainScript = go.GetComponent<Main>();
                if (mainScript != null)
                    break;
            }
        }

        if (mainScript == null)
            return;
        
        mainScript.ResolutionUpdated();
    }
    
    public void ResolutionChange_Prev()
    {
        // Example: at index 0 Prev returns; otherwise the next lower entry is applied and its
        // width and height are saved.
        if (SettingsVideo_Static.resCurIndex <= 0)
            return;
        
        Resolution_Set(SettingsVideo_Static.resCurIndex - 1);
        Resolution_Save();
    }

    public void ResolutionChange_Next()
    {
        // Bounded by resolutions.Count, while Resolution_Set reads the label from
        // listResolutionsStr at the same index.
        if (SettingsVideo_Static.resCurIndex >= SettingsVideo_Static.resolutions.Count - 1)
            return;
        
        Resolution_Set(SettingsVideo_Static.resCurIndex + 1);
        Resolution_Save();
    }

    private void Resolution_Save()
    {
        SaveSystem.Save_Settings_Video_Resolution(SettingsVideo_Static.GetWidth(), SettingsVideo_Static.GetHeight());
        saveRequired_Video = true;
    }

    public void Fullscreen_Toggle()
    {
        bool fs = !SaveSystem.Load_Settings_Video().fullScreen;
        SaveSystem.Save_Settings_Video_Fullscreen(fs);
        saveRequired_Video = true;
        // Applied immediately as well as saved, so the change shows before the menu closes.
        Screen.fullScreen = fs;
    }

    public void Vsync_Toggle()
    {
        bool vs = !SaveSystem.Load_Settings_Video().vsync;
        SaveSystem.Save_Settings_Video_Vsync(vs);
        saveRequired_Video = true;

        // A vSyncCount of 1 waits for every vertical blank; 0 turns vsync off.
        QualitySettings.vSyncCount = vs ? 1 : 0;

        Debug.Log("VSync Updated: " + QualitySettings.vSyncCount);
    }



    public void SliderValue_OnChange_UpdateAudioVolume(UIMenuItem menuItem)
    {
        if (sliderOnChangeUpdateDisabled)
            return;

        // Master is the fallback when the item is not found in dicAudioVolumes; the lookup
        // compares item references.
        AudioType type = AudioType.Master;
        foreach (var key in dicAudioVolumes.Keys)
        {
            if(menuItem == dicAudioVolumes[key])
            {
                type = key;
                break;
            }
        }


        // The slider value is divided by 100 before storing, e.g. 50 becomes 0.5.
        SaveSystem.Load_Settings_Audio().SetData(type, menuItem.slider.value / 100f);
        saveRequired_Audio = true;

        // Master affects all three channels, so each is recomputed; the other types update only
        // their own channel.
        switch (type)
        {
            case AudioType.Master:
                soundController.UpdateVolume_Music();
                soundController.UpdateVolume_Ambient();
                soundController.UpdateVolume_SFX();
                break;

            case AudioType.Music:
                soundController.UpdateVolume_Music();
                break;

            case AudioType.Ambient:
                soundController.UpdateVolume_Ambient();
                break;

            case AudioType.SFX:
                soundController.UpdateVolume_SFX();
                break;
        }
    }


    public void Refresh_MenuInputs()
    {
        // Without this menu's own input parent nothing is refreshed, the main menu's included.
        if (menuGroup.menuInputsParent == null)
            return;

        menuGroup.menuInputsParent.Set_InputItems_Again();
        if (mainMenu != null)
            mainMenu.menuGroup.menuInputsParent.Set_InputItems_Again();
    }

    private IEnumerator Coroutine_Refresh_MenuInputs()
    {
        if (menuGroup.menuInputsParent == null)
            yield break;

        yield return null;
        menuGroup.menuInputsParent.gameObject.SetActive(true);
        menuGroup.menuInputsParent.Set_InputItems_Again();
    }



    public void Sound_Play_UI_Menu_Navigate()
    {
        // Sounds go through the sound controller of the group's parent menu; a missing group or
        // parent means nothing is played.
        if (menuGroup == null)
            return;
        if (menuGroup.menuParent == null)
            return;
        
        menuGroup.menuParent.soundController.Play_UI_Menu_Navigate();
    }
    
    public void Sound_Play_UI_Menu_Close()
    {
        if (menuGroup == null)
            return;
        if (menuGroup.menuParent == null)
            return;

        menuGroup.menuParent.soundController.Play_UI_Menu_Close();
    }
}
