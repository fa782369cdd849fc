/*
 * Sets up and runs each scene. SetInitials finds controllers by tag (sound, level, blood effect,
 * object pool, language, SteamManager and others), spawns a prefab for any that is missing, and
 * caches their components in public fields. Start then loads level details, starts the scene timer
 * and starts the music. Scene objects register themselves in the lists kept here, and they call
 * back for scene changes, restarts, time scaling and music changes. Every scene change goes
 * through BeforeSceneChange before the LevelController loads the next scene. SetInitials must run
 * before Start, because Start and most methods use the fields it fills.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using Febucci.UI;
using VIDE_Data;
using Topdown;

public class SceneController : MonoBehaviour
{
    /// <summary>
    /// Assigned in SetInitials once a MainCanvas-tagged object is found; nothing in this class
    /// clears it.
    /// </summary>
    public static SceneController Instance { get; private set; }

    /// <summary>
    /// Keys of objects currently blocking play. PreventPlay_IsAllowedToPlay returns true only while
    /// this list is empty. The add method checks for the key first, so each key appears at most
    /// once.
    /// </summary>
    [HideInInspector] public List<string> listPreventPlaying = new List<string>();

    // States
    public bool sceneBegan;
    public bool enemiesWaitingAlert;

    // Music
    [Header("Music")]
    public MusicType music;
    /// <summary>
    /// Passed to the sound controller in Start. Sound_Set_Transition and Sound_Set_Intensity keep
    /// these fields in step with what was last sent.
    /// </summary>
    [Range(0, 1)] public float musicTransition;
    [Range(0, 1)] public float musicIntensity;

    // Level Details
    [Header("Level Details")]
    public bool coinDropAllowed;
    [HideInInspector] public List<BoxCollider2D> listIgnorerCollisionWithProjectile = new List<BoxCollider2D>();
    /// <summary>
    /// Filled by Reflection_Add. Reflections_Activate and Reflections_Deactivate switch all of them
    /// on or off together.
    /// </summary>
    private List<Reflection> listReflectionsInScene = new List<Reflection>();
    /// <summary>
    /// Holds each pickup's parentObj rather than the Pickup component, so entries are counted per
    /// parent object.
    /// </summary>
    private List<GameObject> listHealthPickupsInScene = new List<GameObject>();
    [HideInInspector] public List<TriggerByDead> listTriggerByDead = new List<TriggerByDead>();
    public bool train;
    public bool reflectionScene;
    public bool blackScreenOnTransition;
    public bool disguiseAllowed;
    public List<AmbientType> listAmbient;
    public List<NPC> npcList;

    /// <summary>
    /// When true, Scene_NextLevel plays the level end sound. Scene_ToCustomLevel plays it too, but
    /// only when withSave is also true and the index is not 1.
    /// </summary>
    [SerializeField] private bool lvlNextSoundOn;

    #region Scene Variables
    // Scene Variables
    [HideInInspector] public Scene scene;
    [HideInInspector] public string sceneName;
    [HideInInspector] public bool onSceneTransition;
    [HideInInspector] public int enemyCount;
    [HideInInspector] public bool bossKilled;
    [HideInInspector] public List<EnemySpawnTriggerByDead> enemySpawnTriggerList;

    // Scene Time
    [HideInInspector] public float totalTime;
    /// <summary>
    /// Copy of totalTime taken when TotalTimer starts. GetLevelTime subtracts it, so it measures
    /// time since the timer began even when totalTime does not start at zero.
    /// </summary>
    private float totalTimeOnLvlStart;

    // Scene Restart
    [HideInInspector] public bool restarting;
    [HideInInspector] public bool loadedFromCheckpoint;

    // Active Object Lists in the Scene
    [HideInInspector] public List<AlarmObj> listAlarmsInScene;
    [HideInInspector] public List<BreakableObj> listBreakableObjsInScene;
    [HideInInspector] public List<Collider2D> listIgnoreBullets;
    [HideInInspector] public int healthPickupTotalCount; // The amount of health pickups dropped by enemies in the scene
    #endregion

    #region Prefab
    // Prefab
    [Header("Prefab")]
    public GameObject languagePrefab;
    public GameObject prefab_soundController;
    public GameObject prefab_lvlController;
    public GameObject prefab_ObjPool;
    public GameObject prefab_steamManager;
    public GameObject prefab_bloodEffectController;
    public GameObject prefab_rumbleController;
    public GameObject prefab_userInput;
    public GameObject prefab_uiControllerGlobal;
    #endregion

    #region Material
    // Material
    [Header("Material")]
    public Material spriteDiffuse;
    public Material spriteDiffuseBleak;
    public Material spriteDiffuseBleakAlpha;
    public Material spriteDiffuseBleak2;
    public Material spriteDiffuseMask;
    public Material spriteDefault;
    #endregion

    #region Scriptable Obj Data
    // Scriptable Obj Data
    [Header("Scriptable Obj Data")]
    public UpgradeData upgradeData;
    public EquipmentData equipmentData;
    #endregion

    #region Coroutine
    // Coroutine
    Coroutine sceneStartCoroutine;
    /// <summary>
    /// Handle of the running time-scale lerp, so ScaleTime can stop it before starting another. The
    /// coroutine sets it back to null when it finishes on its own.
    /// </summary>
    Coroutine coroutine_ScaleTime;
    #endregion

    #region Component
    // Main Component
    [HideInInspector] public Camera cam;
    [HideInInspector] public Main main;
    [Header("Child")]
    [SerializeField] private Cam_LvlSetup cam_LvlSetup;
    [HideInInspector] public CameraController camScript;
    [HideInInspector] public SoundController soundScript;
    [HideInInspector] public Shake camShakeScript;
    public GameObject camTriggerObj;
    [HideInInspector] public CamTrigger camTrigger;

    [HideInInspector] public CinematicController cinematicController;
    [HideInInspector] public CoinController coinController;
    [HideInInspector] public ComboController comboController;
    [HideInInspector] public EnemyMergeController enemyMergeController;
    [HideInInspector] public Animator anim;

    // UI
    [Header("UI")]
    [HideInInspector] public Canvas mainCanvas;
    [HideInInspector] public UIControllerWorld worldCanvas;
    [HideInInspector] public UIController uiController;

    // Checkpoint
    [Header("Checkpoint")]
    public CheckpointController checkpointController;
    [HideInInspector] public List<AlarmObj> alarmObjList;

    // Other
    [Header("Other")]
    public int healthPickupRndLimitDecrement;
    [HideInInspector] public ObjectPoolController objectPool;
    [HideInInspector] public SteamManager steamManager;
    [HideInInspector] public Language langScript;
    [HideInInspector] public Portal portalScript;

    // Player
    [HideInInspector] public GameObject player;
    [HideInInspector] public Player pScript;

    // Level Controller
    [HideInInspector] public LevelController lvlScript;
    #endregion

    #region AIController
    // AI Controller
    [HideInInspector] public EnemyController enemyController;
    #endregion

    #region Other Controller
    // Other Controller
    [HideInInspector] public BloodEffectController bloodEffectController;
    #endregion

    /// <summary>
    /// SetInitials is public and returns early once mainCanvas is set. Whether another script calls
    /// it first or this Awake does, the references are filled only once.
    /// </summary>
    private void Awake()
    {
        SetInitials();
    }

    public void SetInitials()
    {
        // mainCanvas is assigned early in a successful pass, so a non-null value means setup has
        // already run and the rest is skipped.
        if (mainCanvas != null)
        {
            return;
        }

        Instance = this;

        // Game Manager
        GameObject canvasTemp = GameObject.FindGameObjectWithTag("MainCanvas");

        // With no MainCanvas-tagged object, nothing past this point runs, although Instance is
        // already set. Because mainCanvas stays null, a later call can try again.
        if (canvasTemp == null)
        {
            return;
        }

        mainCanvas = canvasTemp.GetComponent<Canvas>();

        uiController = mainCanvas.gameObject.GetComponent<UIController>();
        worldCanvas = GameObject.FindGameObjectWithTag("WorldCanvas").GetComponent<UIControllerWorld>();

        main = GetComponentInChildren<Main>();
        cam = GetComponentInChildren<Camera>();
        camScript = GetComponentInChildren<CameraController>();

        // Portal
        GameObject tempPortal = GameObject.FindGameObjectWithTag("PortalToNextScene");

        if (tempPortal !=  null)
        {
            portalScript = tempPortal.GetComponent<Portal>();
        }

        // Sound
        Set_SoundController();

        // Make SoundController a child of Camera and reset its local position
        soundScript.transform.SetParent(cam.transform);
        // Must follow Set_SoundController, since soundScript is used here. It centres the sound
        // controller on the camera in x and y but keeps its own z.
        soundScript.transform.localPosition = new Vector3(0, 0, soundScript.transform.localPosition.z);

        // LvlController
        LvlController_Set();

        // BloodEffectController
        GameObject bloodEffectControllerTemp = GameObject.FindGameObjectWithTag("BloodEffectController");

        // An existing blood effect controller is reused; otherwise the prefab is spawned. In both
        // cases its component is cached.
        if (bloodEffectControllerTemp == null)
        {
            bloodEffectControllerTemp = Instantiate(prefab_bloodEffectController);
        }

        bloodEffectController = bloodEffectControllerTemp.GetComponent<BloodEffectController>();

        // RumbleController
        GameObject rumbleControllerTemp = GameObject.FindGameObjectWithTag("RumbleController");

        // The rumble, input and global UI objects are only made to exist, and no reference to them
        // is kept. Input is reached later through Singleton<UserInput>.Instance.
        if (rumbleControllerTemp == null)
        {
            Instantiate(prefab_rumbleController);
        }

        // UserInput
        GameObject userInput = GameObject.FindGameObjectWithTag("InputManager");

        if (userInput == null)
        {
            Instantiate(prefab_userInput);
        }

        // MainCanvasGlobal
        GameObject mainCanvasGlobal = GameObject.FindGameObjectWithTag("MainCanvasGlobal");

        if (mainCanvasGlobal == null)
        {
            Instantiate(prefab_uiControllerGlobal);
        }


        cinematicController = GetComponent<CinematicController>();
        coinController = GetComponent<CoinController>();
        comboController = GetComponent<ComboController>();

        camShakeScript = GetComponentInChildren<Shake>();
        anim = GetComponent<Animator>();

        // Player
        player = GameObject.FindGameObjectWithTag("Player");
        pScript = player.GetComponent<Player>();

        GameObject objectPoolTemp = GameObject.FindGameObjectWithTag("ObjectPool");

        // The object pool follows the same find-or-spawn pattern as the blood effect controller,
        // and so does the SteamManager below.
        if (objectPoolTemp == null)
        {
            objectPoolTemp = Instantiate(prefab_ObjPool);
        }
 
        if (objectPoolTemp != null)
        {
            objectPool = objectPoolTemp.GetComponent<ObjectPoolController>();
        }
 
        GameObject[] langTemp = GameObject.FindGameObjectsWithTag("Language");

        GameObject lang = null;

        // If several objects carry the Language tag, the first one returned is used. A new one is
        // spawned only when none exist.
        if (langTemp.Length == 0)
        {
            lang = Instantiate(languagePrefab);

        }
        else
        {
            lang = langTemp[0];
        }

        langScript = lang.GetComponent<Language>();

        GameObject steamManagerTemp = GameObject.FindGameObjectWithTag("SteamManager");

        if (steamManagerTemp == null)
        {
            steamManagerTemp = Instantiate(prefab_steamManager);
        }

        if (steamManagerTemp != null)
        {
            steamManager = steamManagerTemp.GetComponent<SteamManager>();
        }


        // camTriggerObj is assigned in the inspector, unlike most references here, which are
        // looked up at runtime.
        camTrigger = camTriggerObj.GetComponent<CamTrigger>();

        // Clears the restart guard so Scene_RestartLevel and Scene_RestartCheckpoint can run in
        // this scene.
        restarting = false;

        // Set the enemy spawn triggers reference
        enemySpawnTriggerList = new List<EnemySpawnTriggerByDead>();
        // The list is rebuilt from scratch, with one entry per EnemySpawnTrigger-tagged object,
        // holding its EnemySpawnTriggerByDead component.
        GameObject[] enemySpawnTriggerListTemp = GameObject.FindGameObjectsWithTag("EnemySpawnTrigger");

        foreach (GameObject spawnTrigger in enemySpawnTriggerListTemp)
        {
            enemySpawnTriggerList.Add(spawnTrigger.GetComponent<EnemySpawnTriggerByDead>());
        }

        // Animation
        if (train)
        {
            // The train flag only turns the Animator's train bool on; nothing here sets it back to
            // false.
            anim.SetBool("train", true);
        }

        // Resets time to normal speed unless the chapter intro is active in the hierarchy; in that
        // case Time.timeScale is left as it was.
        if (!uiController.chapterIntro.gameObject.activeInHierarchy)
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Runs after every Awake, so the references from SetInitials and EnemyController.Instance are
    /// read here. All level-related startup is skipped when lvlScript is null.
    /// </summary>
    private void Start()
    {
        enemyController = EnemyController.Instance;

        enemyMergeController = enemyController.enemyMergeController;

        if (lvlScript != null)
        {
            lvlScript.LoadDetails();
            uiController.UpdateAmmoUI();

            // Scene Start
            SceneStart();

            // Music starts from the inspector values. Sound_Set_Intensity also writes
            // musicIntensity back, which here is the same value.
            soundScript.PlayMusic(music, musicTransition);
            Sound_Set_Intensity(musicIntensity);

            soundScript.PlayAmbientSounds(listAmbient);

            // Menu State
            soundScript.UpdateVolume_MenuState(false);

            // The level number shown in the UI is the scene's build index.
            uiController.txtLvlNo.text = scene.buildIndex.ToString();

            // When the save says the ranged weapon is not equipped, the weapon UI is updated to
            // match.
            if (!SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.RangedWeapon))
            {
                uiController.UpdateUI_FromSave_Weapon(false);
            }
        }
    }

    /// <summary>
    /// Lazy accessor: it sets up the level controller reference on first use, so a caller that runs
    /// before this object's Awake still gets a value.
    /// </summary>
    public LevelController LvlController_Get()
    {
        if (lvlScript == null)
        {
            LvlController_Set();
        }

        return lvlScript;
    }


    /// <summary>
    /// Returns at once when lvlScript is already set. This method is also the only place that fills
    /// scene and sceneName.
    /// </summary>
    private void LvlController_Set()
    {
        if (lvlScript != null)
        {
            return;
        }

        scene = SceneManager.GetActiveScene();
        sceneName = scene.name;

        GameObject temp = GameObject.FindGameObjectWithTag("LevelController");

        if (temp == null)
        {
            temp = Instantiate(prefab_lvlController);
        }

        lvlScript = temp.GetComponent<LevelController>();

        // The controller, whether found or newly spawned, is given the current scene name and
        // build index every time this runs.
        lvlScript.lvlID = sceneName;
        lvlScript.lvlIndex = scene.buildIndex;

        // Load level detail
        lvlScript.sceneChanging = false;

        // From build index 19 upward, the ranged weapon is cached as owned when the save lacks it.
        // For example, index 18 leaves the save as it is, while index 19 caches true.
        if (lvlScript.lvlIndex >= 19 && !SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.RangedWeapon))
        {
            SaveSystem.Cache_Equipment(SaveData_Equipment_Key.RangedWeapon, true);
        }
    }

    /// <summary>
    /// Starts the scene-start routine at most once per controller. The handle is never reset, so
    /// later calls do nothing.
    /// </summary>
    public void SceneStart()
    {
        if (sceneStartCoroutine == null)
        {
            sceneStartCoroutine = StartCoroutine(SceneStartCoroutine());
        }
    }

    /// <summary>
    /// Finishes within one frame: it shows the HUD, resets the resolution units to the camera
    /// default, marks the scene as begun and starts the endless timer.
    /// </summary>
    IEnumerator SceneStartCoroutine()
    {
        uiController.ToggleHud(true);
        main.UnitsSize = camScript.defaultUnitSize;
        main.ComputeResolution();

        sceneBegan = true;
        StartCoroutine(TotalTimer());

        yield break;
    }

    /// <summary>
    /// Freezes or resumes game time and passes the pause state to the sound controller. Resuming
    /// always sets the scale back to 1, overriding any scale set by ScaleTime.
    /// </summary>
    public void Pause(bool paused)
    {
        if (paused)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }

        soundScript.Pause(paused);
    }

    /// <summary>
    /// Shared preamble for every scene change. It flags the transition, disables input only when a
    /// player exists, blocks menu controls, and switches audio to its menu volume state.
    /// </summary>
    private void BeforeSceneChange()
    {
        onSceneTransition = true;

        if (player != null)
        {
            Singleton<UserInput>.Instance.ControlsEnable(false);
        }

        if (uiController != null && uiController.menuParent != null)
        {
            uiController.menuParent.DisableChildMenuControls();
        }

        soundScript.UpdateVolume_MenuState(true);
    }

    /// <summary>
    /// Runs the preamble, optional end sound and exit transition, and stores the loading background
    /// colour on LoadingScreenManager, all before the level controller changes the level.
    /// </summary>
    public void Scene_NextLevel()
    {
        if (lvlScript == null)
        {
            return;
        }

        BeforeSceneChange();

        // Sound
        if (lvlNextSoundOn)
        {
            soundScript.Play_LevelEnd();
        }

        uiController.LevelTransition_Set_Exit();

        // Select New Loading BG Color
        LoadingScreenManager.colorBG = uiController.colorLoadingBG_NextScene;

        // Go to next level
        lvlScript.NextLevel();
    }
    
    public void Scene_PrevLevel()
    {
        if (lvlScript == null)
        {
            return;
        }
        
        BeforeSceneChange();
        lvlScript.PreviousLevel();
    }

    /// <summary>
    /// Index 1 switches to empty music at once. Any other index plays the level end sound only when
    /// both withSave and lvlNextSoundOn are true.
    /// </summary>
    public void Scene_ToCustomLevel(int sceneIndex, bool withSave)
    {
        if (lvlScript == null)
        {
            return;
        }

        BeforeSceneChange();

        // Sound
        if (sceneIndex == 1)
        {
            soundScript.PlayMusic(MusicType.Empty, 0);
        }
        else
        {
            if (withSave && lvlNextSoundOn)
            {
                soundScript.Play_LevelEnd();
            }
        }

        uiController.LevelTransition_Set_Exit();

        lvlScript.ToCustomLevel(sceneIndex, withSave);
    }

    /// <summary>
    /// The restarting guard lets repeated calls start only one restart. The black screen is shown
    /// straight away, while the actual restart is deferred to the coroutine.
    /// </summary>
    public void Scene_RestartLevel()
    {
        if (lvlScript == null)
        {
            return;
        }

        if (restarting)
        {
            return;
        }

        restarting = true;
        uiController.Toggle_BlackScreen_2(true);
        StartCoroutine(Coroutine_Scene_RestartLevel());
    }

    IEnumerator Coroutine_Scene_RestartLevel()
    {
        // Waits one frame after the black screen is turned on, then runs the shared preamble and
        // the restart.
        yield return null;
        BeforeSceneChange();
        lvlScript.RestartLevel();
    }

    /// <summary>
    /// Uses the same guard and one-frame delay as Scene_RestartLevel, but the coroutine also hides
    /// the restart text before restoring from the checkpoint.
    /// </summary>
    public void Scene_RestartCheckpoint()
    {
        if (lvlScript == null)
        {
            return;
        }

        if (restarting)
        {
            return;
        }

        restarting = true;
        uiController.Toggle_BlackScreen_2(true);
        StartCoroutine(Coroutine_Scene_RestartCheckpoint());
    }

    IEnumerator Coroutine_Scene_RestartCheckpoint()
    {
        yield return null;
        uiController.txtRestart.gameObject.SetActive(false);
        BeforeSceneChange();
        lvlScript.RestartCheckpoint();
    }

    public bool CheckAmbient(AmbientType ambientType)
    {
        return listAmbient.Contains(ambientType);
    }

    /// <summary>
    /// Runs for as long as this object lives. Time.deltaTime is scaled, so the timer slows during
    /// slow motion and stops while timeScale is 0. The display rounds to whole seconds: 125.6
    /// becomes 126, shown as 2:06.
    /// </summary>
    IEnumerator TotalTimer()
    {
        totalTimeOnLvlStart = totalTime;

        while (true)
        {
            yield return null;

            totalTime += Time.deltaTime;

            TimeSpan time = TimeSpan.FromSeconds(Math.Round(totalTime));
            uiController.timerText.text = Math.Floor(time.TotalMinutes).ToString() + ":" + time.Seconds.ToString("00");
        }
    }

    /// <summary>
    /// True during the first quarter second of level time: a level time of 0.2 gives true and 0.3
    /// gives false.
    /// </summary>
    public bool IsAtSceneStart()
    {
        return (GetLevelTime() <= 0.25f);
    }

    public float GetLevelTime()
    {
        return totalTime - totalTimeOnLvlStart;
    }

    /// <summary>
    /// Restores normal time only when the UI is not paused, so a pause keeps its scale of 0. Pitch
    /// is reset to 1 in either case.
    /// </summary>
    public void ScaleTime_Reset()
    {
        if (!uiController.paused)
        {
            Time.timeScale = 1;
        }

        soundScript.GlobalPitch_Change(1);
    }


    /// <summary>
    /// Stops any running lerp first, so only one coroutine writes Time.timeScale at a time.
    /// </summary>
    public void ScaleTime(float start, float end, float time)
    {
        if (coroutine_ScaleTime != null)
        {
            StopCoroutine(coroutine_ScaleTime);
        }

        coroutine_ScaleTime = StartCoroutine(Coroutine_ScaleTime(start, end, time));
    }

    /// <summary>
    /// Does nothing if the UI is already paused. Progress is measured in real seconds, which do not
    /// depend on the scale being changed. Example: start 1, end 0.2, time 0.5 gives a scale of 0.6
    /// after 0.25 s. A time of 0 or less skips the loop and jumps to end. Pausing midway breaks out
    /// without setting the scale, but pitch still goes to end.
    /// </summary>
    IEnumerator Coroutine_ScaleTime(float start, float end, float time)
    {
        if (!uiController.paused)
        {
            float lastTime = Time.realtimeSinceStartup;
            float timer = 0;


            while (timer < time)
            {
                if (uiController.paused)
                {
                    break;
                }

                // The scale comes from the timer before this frame's real delta is added, so the
                // exact end value is set after the loop.
                Time.timeScale = Mathf.Lerp(start, end, timer / time);

                timer += Time.realtimeSinceStartup - lastTime;
                lastTime = Time.realtimeSinceStartup;
                soundScript.GlobalPitch_Change(Time.timeScale);
                yield return null;
            }

            if (!uiController.paused) 
            {
                Time.timeScale = end;
            }

            soundScript.GlobalPitch_Change(end);
        }

        coroutine_ScaleTime = null;
    }

    /// <summary>
    /// Passes the call on to the child Cam_LvlSetup assigned in the inspector; the method below
    /// does the same for the end call.
    /// </summary>
    void LvlSetup_StickToCamRotation()
    {
        cam_LvlSetup.StickToCamRotation();
    }

    void LvlSetup_StickToCamRotation_End()
    {
        cam_LvlSetup.StickToCamRotation_End();
    }

    /// <summary>
    /// Duplicate keys are ignored, so a single removal clears a key no matter how many times it was
    /// added.
    /// </summary>
    public void PreventPlaying_AddObj(string str)
    {
        if (listPreventPlaying.Contains(str))
        {
            return;
        }

        listPreventPlaying.Add(str);
    }

    public void PreventPlaying_RemoveObj(string str)
    {
        if (!listPreventPlaying.Contains(str))
        {
            return;
        }

        listPreventPlaying.Remove(str);
    }

    public bool PreventPlay_IsAllowedToPlay()
    {
        return (listPreventPlaying.Count <= 0);
    }

    /// <summary>
    /// Registers an alarm only once; adding the same alarm again does nothing.
    /// </summary>
    public void AlarmObj_AddToList(AlarmObj alarmObj)
    {
        if (listAlarmsInScene.Contains(alarmObj))
        {
            return;
        }

        listAlarmsInScene.Add(alarmObj);
    }

    public void BreakableObj_Add(BreakableObj breakable)
    {
        if (listBreakableObjsInScene.Contains(breakable))
        {
            return;
        }

        listBreakableObjsInScene.Add(breakable);
    }

    /// <summary>
    /// The slot is set to null rather than removed, so the other entries keep their indices. The
    /// checkpoint controller, when assigned, is told about the break.
    /// </summary>
    public void BreakableObj_Remove(BreakableObj breakable)
    {
        if (!listBreakableObjsInScene.Contains(breakable))
        {
            return;
        }

        int index = listBreakableObjsInScene.IndexOf(breakable);
        listBreakableObjsInScene[index] = null;

        if (checkpointController != null)
        {
            checkpointController.BreakakleObj_Break(breakable);
        }
    }

    /// <summary>
    /// Null slots left by BreakableObj_Remove are skipped. Each remaining breakable with an enabled
    /// collider and breakableByDodge set has its collider turned off now and turned on again after
    /// the next physics step, so overlaps can register again.
    /// </summary>
    public void BreakableObj_TriggerAgain()
    {
        List<BreakableObj> listBreakableObjsTmp = new List<BreakableObj>();

        foreach (BreakableObj breakableObj in listBreakableObjsInScene)
        {
            if (breakableObj == null)
            {
                continue;
            }

            if (!breakableObj.coll.enabled)
            {
                continue;
            }

            if (!breakableObj.breakableByDodge)
            {
                continue;
            }

            breakableObj.SetColl(false);
            listBreakableObjsTmp.Add(breakableObj);
        }

        if (listBreakableObjsTmp.Count > 0)
        {
            StartCoroutine(Coroutine_BreakableObj_TriggerAgain(listBreakableObjsTmp));
        }
    }

    /// <summary>
    /// Waits for a fixed update so one physics step runs with the colliders off before they are
    /// restored.
    /// </summary>
    IEnumerator Coroutine_BreakableObj_TriggerAgain(List<BreakableObj> listBreakableObjsTmp)
    {
        yield return new WaitForFixedUpdate();

        foreach (BreakableObj breakableObj in listBreakableObjsTmp)
        {
            breakableObj.SetColl(true);
        }
    }

    public void CoinDropAllowed_Set(bool state)
    {
        coinDropAllowed = state;
    }

    public void Reflection_Add(Reflection reflection)
    {
        if (listReflectionsInScene.Contains(reflection))
        {
            return;
        }

        listReflectionsInScene.Add(reflection);
    }

    /// <summary>
    /// Sets reflectionScene, then turns each registered reflection's object on before calling its
    /// activation.
    /// </summary>
    public void Reflections_Activate()
    {
        reflectionScene = true;

        foreach (Reflection reflection in listReflectionsInScene)
        {
            reflection.gameObject.SetActive(true);
            reflection.ActivateReflection();
        }
    }

    /// <summary>
    /// Only hides the objects; the list is kept, so Reflections_Activate can bring them back.
    /// </summary>
    public void Reflections_Deactivate()
    {
        reflectionScene = false;

        foreach (Reflection reflection in listReflectionsInScene)
        {
            reflection.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Pickups are keyed by parentObj, so two Pickups with the same parent count once in
    /// HealthPickupsInScene_Count.
    /// </summary>
    public void HealthPickupsInScene_Add(Pickup pickup)
    {
        if (listHealthPickupsInScene.Contains(pickup.parentObj))
        {
            return;
        }

        listHealthPickupsInScene.Add(pickup.parentObj);
    }

    public void HealthPickupsInScene_Remove(Pickup pickup)
    {
        if (!listHealthPickupsInScene.Contains(pickup.parentObj))
        {
            return;
        }

        listHealthPickupsInScene.Remove(pickup.parentObj);
    }

    public int HealthPickupsInScene_Count()
    {
        return listHealthPickupsInScene.Count;
    }

    public void TriggerByDead_AddTrigger(TriggerByDead triggerByDead)
    {
        if (listTriggerByDead.Contains(triggerByDead))
        {
            return;
        }

        listTriggerByDead.Add(triggerByDead);
    }

    public void TriggerByDead_RemoveTrigger(TriggerByDead triggerByDead)
    {
        if (!listTriggerByDead.Contains(triggerByDead))
        {
            return;
        }

        listTriggerByDead.Remove(triggerByDead);
    }

    /// <summary>
    /// For each death trigger that watches the removed enemy, the old enemy is swapped for the new
    /// one, which is added only if it is not already listed. Triggers that do not watch the old
    /// enemy are left alone.
    /// </summary>
    public void TriggerByDead_ReplaceEnemy(Enemy enemyToRemove, Enemy enemyToAdd)
    {
        foreach (TriggerByDead triggerByDead in listTriggerByDead)
        {
            if (triggerByDead.checkList.Contains(enemyToRemove.gameObject))
            {
                triggerByDead.checkList.Remove(enemyToRemove.gameObject);

                if (!triggerByDead.checkList.Contains(enemyToAdd.gameObject))
                {
                    triggerByDead.checkList.Add(enemyToAdd.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Passes the same replacement to the checkpoint controller when one is assigned.
    /// </summary>
    public void Checkpoint_ReplaceEnemy(Enemy enemyToRemove, Enemy enemyToAdd)
    {
        if (checkpointController != null)
        {
            checkpointController.ReplaceEnemy(enemyToRemove, enemyToAdd);
        }
    }

    /// <summary>
    /// Lazy accessor: it finds or creates the sound controller if none is cached, so it works
    /// before SetInitials has run.
    /// </summary>
    public SoundController Get_SoundController()
    {
        Set_SoundController();

        return soundScript;
    }

    private void Set_SoundController()
    {
        if (soundScript != null)
        {
            return;
        }

        GameObject temp = GameObject.FindGameObjectWithTag("SoundController");

        if (temp == null)
        {
            temp = Instantiate(prefab_soundController);
        }

        soundScript = temp.GetComponent<SoundController>();
    }

    /// <summary>
    /// Enum.Parse is case-sensitive and throws ArgumentException for an unknown name before
    /// anything changes. Otherwise the music plays with no transition and becomes the scene music.
    /// </summary>
    public void UpdateAndPlayMusic(string musicTypeStr)
    {
        MusicType musicType = (MusicType)Enum.Parse(typeof(MusicType), musicTypeStr);

        soundScript.PlayMusic(musicType, 0);

        music = musicType;
    }

    /// <summary>
    /// This setter and Sound_Set_Intensity send the value to the sound controller first, then store
    /// it in the field.
    /// </summary>
    public void Sound_Set_Transition(float newTransition)
    {
        soundScript.Music_SetTransition(newTransition);
        musicTransition = newTransition;
    }

    public void Sound_Set_Intensity(float newValue)
    {
        soundScript.Music_SetIntensity(newValue);
        musicIntensity = newValue;
    }

    /// <summary>
    /// Changes only the smoothed sound parameter; musicIntensity keeps its previous value.
    /// </summary>
    public void Sound_Set_Intensity_Smooth(float newValue)
    {
        soundScript.Music_SetParameter_Smooth("Intensity", newValue);
    }

    public void Sound_Set_Menu(float value)
    {
        soundScript.GlobalParameter_Set("Menu", value);
    }

    public void EnemyDie()
    {
        enemyCount--;
    }

    /// <summary>
    /// Any exception from sending cached stats is logged rather than rethrown, so the quit
    /// continues and onSceneTransition is still set.
    /// </summary>
    void OnApplicationQuit()
    {
        try
        {
            AchievementManager.SendCachedStats();
        }
        catch (Exception e)
        {
            Debug.LogError("OnApplicationQuit - Achievement - " + e.Message);
        }

        onSceneTransition = true;
    }
}
