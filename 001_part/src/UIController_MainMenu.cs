/*
 * Sets up the main menu scene and makes sure the shared objects it depends on exist. Awake shows
 * the version, hides the cursor, resets the time scale and calls SetInitials. SetInitials finds
 * the sound controller, language, Steam manager, input manager and global canvas by tag, or
 * instantiates their prefabs, then keeps sceneAtStart true for 0.25 s. Start runs after that,
 * reads the level save to decide which menu items to keep, may move upgrade data into New Game
 * Plus, and then sets the menu music and audio parameters. On quit, cached achievement stats are
 * sent.
 */
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIController_MainMenu : MonoBehaviour {
    //Variables
    [Header("Prefab")] public GameObject prefab_language;
    public GameObject prefab_soundController;
    public GameObject prefab_steamManager;
    public GameObject prefab_userInput;
    public GameObject prefab_uiControllerGlobal;

    [Header("Component")] [SerializeField] private Text txtVersionNo;
    [SerializeField] private Text xboxGamerTag;
    public Image imgBlackScreen;
    [SerializeField] private UIMenuGroup menuGroup;

    [Header("Sound")]
    [SerializeField] private MusicType music;

    [Header("Sprite Asset")] public TMP_SpriteAsset spriteAsset_Xbox;
    public TMP_SpriteAsset spriteAsset_Keyboard;
    public TMP_SpriteAsset spriteAsset_Switch;
    public TMP_SpriteAsset spriteAsset_Deck;

    [Header("Reference")] [HideInInspector] public SoundController soundController;
    [HideInInspector] public Language langController;
    bool sceneAtStart = true;
    SteamManager steamManager;
    int latestLvl;
    int version;

    private void Awake()
    {
        txtVersionNo.text = "v." + Application.version;

        //Hide mouse cursor
        Cursor.visible = false;
        // A level left from the pause menu leaves time stopped; the menu's waits run in game time.
        Time.timeScale = 1;
        SetInitials();
    }

    public void SetInitials()
    {
        // Guard so repeated calls keep the first references and don't restart the scene-start
        // timer.
        if (soundController != null)
            return;

        GameObject objSoundController = GameObject.FindGameObjectWithTag("SoundController");
        if (objSoundController == null)
        {
            objSoundController = Instantiate(prefab_soundController);
        }
        soundController = objSoundController.GetComponent<SoundController>();


        // If several Language objects exist, the first one found is used.
        GameObject[] objLanguages = GameObject.FindGameObjectsWithTag("Language");
        GameObject objLanguage = null;
        if (objLanguages.Length == 0)
            objLanguage = Instantiate(prefab_language);
        else
            objLanguage = objLanguages[0];

        langController = objLanguage.GetComponent<Language>();


        GameObject objSteamManager = GameObject.FindGameObjectWithTag("SteamManager");
        if (objSteamManager == null)
            objSteamManager = Instantiate(prefab_steamManager);
        if (objSteamManager != null)
            steamManager = objSteamManager.GetComponent<SteamManager>();


        // Only the existence of these two objects is ensured; no reference to them is kept here.
        GameObject objInputManager = GameObject.FindGameObjectWithTag("InputManager");
        if (objInputManager == null)
            Instantiate(prefab_userInput);
        GameObject objUiControllerGlobal = GameObject.FindGameObjectWithTag("MainCanvasGlobal");
        if (objUiControllerGlobal == null)
            Instantiate(prefab_uiControllerGlobal);

        sceneAtStart = true;
        StartCoroutine(Coroutine_SceneStart());
    }

    private void Start()
    {
        SaveData_Level data = SaveSystem.Load_Level();
        latestLvl = data.lvlIndex;
        version = data.version;

        //Menu Items Attributes
        if (data.furthestLvlIndex < 221 && !data.newGamePlusUnlocked)
        {
            menuGroup.SetActive(1, false);
            // Item 1 is removed before item 0 further down, so index 0 still points at the same
            // item when that second removal runs.
            menuGroup.RemoveItem(1);
        }

        //Is latest level index less than 1?
        if (latestLvl < 1 || latestLvl == 221) //Setup Data
        {
            //Transfer New Game Plus data
            if (latestLvl == 221 && SaveSystem.Load_Upgrade().IsNewGamePlusDataEmpty())
            {
                SaveData_Upgrade saveDataUpgrade = SaveSystem.Load_Upgrade();
                saveDataUpgrade.TransferDataToNewGamePlus();

                SaveSystem.Load_Level().newGamePlusUnlocked = true;
            }

            //set "Continue" button inactive
            menuGroup.SetActive(0, false);
            menuGroup.RemoveItem(0);

            //Set NewGame button selected
            menuGroup.SelectItem(0, false);
        }

        //Play audio
        soundController.PlayMusic(music, 0f);
        soundController.PlayAmbientSounds(new List<AmbientType>());

        //Set audio state
        soundController.GlobalParameter_Set("Menu", 1f);
        soundController.GlobalParameter_Set("Transition", 0f);
        soundController.UpdateVolume_MenuState(false);


        xboxGamerTag.text = "";
    }

    IEnumerator Coroutine_SceneStart()
    {
        // This is game-time waiting, which advances only because Awake set the time scale back to
        // 1.
        yield return new WaitForSeconds(0.25f);
        sceneAtStart = false;
    }

    public bool IsAtSceneStart() { return sceneAtStart; }

    /// <summary>
    /// The keyboard gets its own sprite set; any other input gets the Deck set when Steam is
    /// initialised on a Steam Deck, and the Xbox set otherwise. The Switch asset is never returned
    /// here.
    /// </summary>
    public TMP_SpriteAsset GetInput_TextSpriteAsset(InputType inputType)
    {
        if (inputType == InputType.Keyboard)
            return spriteAsset_Keyboard;
        else
        {
            // Initialized is checked first, so SteamUtils is only queried once the Steam API is
            // up.
            if (SteamManager.Initialized && SteamUtils.IsSteamRunningOnSteamDeck())
                return spriteAsset_Deck;
            else
                return spriteAsset_Xbox;
        }
    }

    private void OnApplicationQuit()
    {
        // Failures are logged and not rethrown, so the quit goes ahead even if sending the stats
        // fails.
        try
        {
            AchievementManager.SendCachedStats();
        }
        catch (Exception e)
        {
            Debug.LogError("OnApplicationQuit - Achievement - " + e.Message);
        }
    }
}
