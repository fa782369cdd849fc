/*
 * Ends a level through a portal that opens once its conditions are met and sends the player on
 * when they enter it. Start reads the inspector flags to set up the neon, collider, pickup and
 * black bar. With autoCheck it also polls the tracked enemies in CheckTargets. A countdown or an
 * outside call to ActivateAllPortalFunctions can open it too. Opening runs ActivatePortal for
 * gameplay state and ActivatePortalVisually for looks, object lists and events. Vacuum and fadeOut
 * portals enable a pickup in place of the trigger collider; otherwise OnTriggerEnter2D fires once
 * and Coroutine_ToNextLevel changes scene through the shared SceneController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using System;

public class Portal : Trigger
{
    [Header("Level Transition"), SerializeField, Tooltip("If true, player needs to interact with pickup to end the level, neon is off and portal sprite is visible.")]
    private bool vacuum;
    [SerializeField, Tooltip("If true, player needs to interact with pickup to end the level, neon is off and portal sprite is visible.")]
    private bool fadeOut;
    [SerializeField]
    private AnimationCurve vacuumAnimCurve;
    [SerializeField]
    private Pickup pickupTrigger;
    /// <summary>
    /// A negative value loads the next level in order; zero or more is passed to
    /// Scene_ToCustomLevel.
    /// </summary>
    [SerializeField]
    private int customSceneIndex;

    [Header("Collider")]
    [SerializeField]
    private Vector2 colVacuum_Offset;
    [SerializeField]
    private Vector2 colVacuum_Size;

    [Header("Neon")]
    [SerializeField]
    private bool needNeon;
    [SerializeField]
    private GameObject neonParent;

    [Header("Black Bar")]
    [SerializeField]
    private bool useBlackBarToRestrictPlayer;
    [SerializeField]
    private GameObject blackBar;

    [Header("Follower")]
    [Tooltip("Restrict level ending with a follower.")]
    public Follower follower;

    [Header("Check Level End")]
    public bool autoCheck;
    [SerializeField, Range(0, 10)]
    private float delayBeforeActivate;

    public List<GameObject> enemyCheckList;
    [HideInInspector]
    public List<Enemy> enemyCheckListScript;

    [Header("Next Level"), SerializeField]
    private float playerNextLvlCustomPosX = -9999;

    [Header("On Enable")]
    public List<ObjWithValue> activateEnabledObjList;
    public List<ObjWithValue> activateDisabledObjList;

    public UnityEvent BeforeActivateDelayFunctions;
    public UnityEvent ActivateTriggerFunctions;
    public UnityEvent EnterTriggerFunctions;

    [HideInInspector]
    public bool active;
    [HideInInspector]
    public bool onScene;
    /// <summary>
    /// Latches the first player entry so the level change starts only once.
    /// </summary>
    private bool triggered;

    private SpriteRenderer sRenderer;
    private BoxCollider2D col;
    private Animator anim;
    private SceneController sceneScript;

    private void Start()
    {
        SetInitials();

        // if portal was active in the scene before coming to this level
        if (sRenderer.enabled)
        {
            ActivatePortalVisually();
        }

        // With autoCheck the neon is left as it is here; ActivatePortalVisually switches it on
        // when the portal opens.
        if (autoCheck)
        {
            if (enemyCheckList.Count > 0)
            {
                StartCoroutine(CheckTargets(.3f));
            }
            // else player should manually activate the portal by a function call
        }
        else if (vacuum || fadeOut || !needNeon)
        {
            neonParent.SetActive(false);
        }
        else if (needNeon && coll.enabled)
        {
            neonParent.SetActive(true);
        }

        // Vacuum and fadeOut portals are entered through the pickup, so an enabled trigger
        // collider is switched off and the pickup is enabled in its place.
        if(vacuum || fadeOut)
        {
            if(vacuum)
            {
                col.offset = colVacuum_Offset;
                col.size = colVacuum_Size;
            }
            if (coll.enabled)
            {
                coll.enabled = false;
                pickupTrigger.SetParent_Active(true);
            }
        }

        if(useBlackBarToRestrictPlayer && blackBar != null)
        {
            blackBar.SetActive(true);
        }

        // Null entries are skipped so that only real objects contribute components to the script
        // list.
        foreach (GameObject enemy in enemyCheckList)
        {
            if(enemy != null)
            {
                enemyCheckListScript.Add(enemy.GetComponent<Enemy>());
            }
        }
    }

    /// <summary>
    /// Caches the scene controller and this object's components. The sceneScript check makes repeat
    /// calls do nothing, so ActivatePortal and ActivatePortalVisually can run even when they are
    /// called before Start.
    /// </summary>
    private void SetInitials()
    {
        if (sceneScript != null) { return; }

        GameObject eventPassObject = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = eventPassObject.GetComponent<SceneController>();

        sRenderer = GetComponent<SpriteRenderer>();
        col = GetComponent<BoxCollider2D>();
        anim = GetComponent<Animator>();
    }

    private void OnEnable()
    {
    }

    private void Update()
    {
        if (active)
        {
            Vector3 posOnViewport = Camera.main.WorldToViewportPoint(transform.position);
            // Counts the portal as on screen while its viewport point lies within a 0.15 margin
            // past each edge; for example x = 1.1 still counts and x = 1.2 does not.
            if (posOnViewport.x < 1.15 && posOnViewport.x > -0.15 && posOnViewport.y < 1.15 && posOnViewport.y > -0.15)
            {
                if (!onScene)
                {
                    onScene = true;
                }
            }
            else
            {
                if (onScene)
                {
                    onScene = false;
                }
            }
        }
    }

    public void ActivateAllPortalFunctions()
    {
        // Both steps start coroutines, which Unity refuses on an inactive GameObject, so nothing
        // happens unless the portal is active in the hierarchy.
        if (!gameObject.activeInHierarchy) { return; }
        ActivatePortal();
        ActivatePortalVisually();
    }

    private void ActivatePortal()
    {
        SetInitials();

        // The portal sprite shows only for vacuum portals and is hidden in every other mode.
        sRenderer.enabled = vacuum;

        anim.SetBool("open", true);

        if (vacuum || fadeOut)
        {
            pickupTrigger.SetParent_Active(true);
        }
        else
        {
            col.enabled = true;
        }

        sceneScript.soundScript.Music_SetIntensity(0);

        if(blackBar != null)
        {
            blackBar.SetActive(false);
        }
    }

    private void ActivatePortalVisually()
    {
        SetInitials();

        sRenderer.enabled = vacuum;

        active = true;
        anim.SetBool("open", true);

        if (!vacuum && !fadeOut && needNeon)
        {
            neonParent.SetActive(true);
        }

        // If a parent mirrors the portal and the world x scale is negative, flipping the local x
        // scale makes the world scale positive again. For example, a parent at -1 and a local
        // scale of 1 becomes a local scale of -1 and a world scale of 1.
        if (transform.lossyScale.x < 0)
        {
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        }

        sceneScript.uiController.compass.SetActive(true);

        // Each entry gets its own coroutine with its object and value, so all entries run side by
        // side rather than one after another.
        foreach (ObjWithValue _obj in activateEnabledObjList)
        {
            StartCoroutine(EnableObj(_obj.obj, _obj.value));
        }
        foreach (ObjWithValue _obj in activateDisabledObjList)
        {
            StartCoroutine(DisableObj(_obj.obj, _obj.value));
        }
        ActivateTriggerFunctions.Invoke();
    }

    public void AddToEnemyList(GameObject enemy)
    {
        enemyCheckList.Add(enemy);
        enemyCheckListScript.Add(enemy.GetComponent<Enemy>());
    }

    /// <summary>
    /// Removes the object from both lists. The completion check runs only when its Enemy component
    /// was actually tracked.
    /// </summary>
    public void RemoveFromEnemyList(GameObject enemy)
    {
        if (enemyCheckList.Contains(enemy))
        {
            enemyCheckList.Remove(enemy);
        }

        Enemy _enemyScript = enemy.GetComponent<Enemy>();
        if (_enemyScript != null && enemyCheckListScript.Contains(_enemyScript))
        {
            enemyCheckListScript.Remove(_enemyScript);

            CheckIsLastEnemyDefeated();
        }
    }

    /// <summary>
    /// Works like the GameObject overload but is keyed by the component; a null enemy changes
    /// nothing.
    /// </summary>
    public void RemoveFromEnemyList(Enemy enemy)
    {
        if (enemy != null && enemyCheckList.Contains(enemy.gameObject))
        {
            enemyCheckList.Remove(enemy.gameObject);
        }

        if (enemy != null && enemyCheckListScript.Contains(enemy))
        {
            enemyCheckListScript.Remove(enemy);

            CheckIsLastEnemyDefeated();
        }
    }

    /// <summary>
    /// Destroyed Unity objects compare equal to null, so RemoveAll drops enemies that were
    /// destroyed without being removed. An empty list then ends the combo if the combo controller's
    /// autoFinish is set. Only presence in the list is checked here, not whether the enemies are
    /// alive.
    /// </summary>
    public void CheckIsLastEnemyDefeated()
    {
        if (enemyCheckListScript.Count > 0)
        {
            enemyCheckListScript.RemoveAll(e => e == null);

        }

        if (enemyCheckListScript.Count <= 0) // if all enemies defeated, or the boss defeated
        {
            if(sceneScript.comboController.autoFinish)
            {
                sceneScript.comboController.ComboEnd();
            }
        }
    }

    /// <summary>
    /// Polls every time seconds in realtime, so timeScale does not slow it. A non-null follower
    /// skips the whole check. Null entries are ignored, and the targets count as dead once every
    /// remaining Enemy reports not alive. After that, the combo check, the before-delay event, the
    /// optional delay and the opening each run once, and the loop ends.
    /// </summary>
    IEnumerator CheckTargets(float time)
    {
        bool allTargetsDead = false;

        while (!allTargetsDead)
        {
            yield return new WaitForSecondsRealtime(time);

            if(follower != null)
            {
                continue;
            }

            allTargetsDead = true;
            foreach (Enemy enemy in enemyCheckListScript)
            {
                if (enemy != null)
                {
                    if (enemy.Get_Alive())
                    {
                        allTargetsDead = false;
                        break;
                    }
                }
            }

            if (allTargetsDead)
            {
                CheckIsLastEnemyDefeated();

                BeforeActivateDelayFunctions?.Invoke();
                if (delayBeforeActivate > 0)
                {
                    yield return new WaitForSecondsRealtime(delayBeforeActivate);
                }
                ActivateAllPortalFunctions();
            }
        }
    }

    /// <summary>
    /// Counts the non-null enemies that report alive; destroyed entries are not counted.
    /// </summary>
    public int GetAliveEnemyCount()
    {
        int count = 0;

        foreach (Enemy enemy in enemyCheckListScript)
        {
            if (enemy != null)
            {
                if (enemy.Get_Alive())
                {
                    count++;
                }
            }
        }

        return count;
    }

    public void BeginCountdown(float time)
    {
        StartCoroutine(CountdownCoroutine(time));
    }

    /// <summary>
    /// Counts down per frame in scaled time, so a timeScale of 0 halts it. The clamp makes the last
    /// write show 00.00 before the portal opens.
    /// </summary>
    private IEnumerator CountdownCoroutine(float time)
    {
        float timeCur = time;
        WriteCountdown(timeCur);
        sceneScript.uiController.txtTimerCountdown.gameObject.SetActive(true);

        while (timeCur > 0)
        {
            yield return null;
            timeCur -= Time.deltaTime;
            if (timeCur < 0)
            {
                timeCur = 0;
            }
            WriteCountdown(timeCur);
        }

        ActivateAllPortalFunctions();
    }

    /// <summary>
    /// Formats the time as two-digit seconds and hundredths, cutting off rather than rounding. For
    /// example, 5.237 s gives Seconds 5 → "05" and Milliseconds 237 → "237" → "23", shown as
    /// "05.23". TimeSpan.Seconds holds only the 0–59 part of the span.
    /// </summary>
    private void WriteCountdown(float timer)
    {
        TimeSpan t = TimeSpan.FromSeconds(timer);

        string secondsText = t.Seconds.ToString();
        string hundredthsText = t.Milliseconds.ToString("000");

        if (secondsText.Length < 1)
        {
            secondsText = "00";
        }
        else if (secondsText.Length < 2)
        {
            secondsText = "0" + secondsText;
        }

        if (hundredthsText.Length > 2)
        {
            hundredthsText = hundredthsText.Substring(0, 2);
        }
        else if (hundredthsText.Length < 1)
        {
            hundredthsText = "00";
        }
        else if (hundredthsText.Length < 2)
        {
            hundredthsText += "0";
        }

        string answer = secondsText + "." + hundredthsText;

        sceneScript.uiController.txtTimerCountdown.text = answer;
    }

    public void ToNextLevel()
    {
        StartCoroutine(Coroutine_ToNextLevel());
    }

    /// <summary>
    /// Vacuum sends the player toward the portal centre at the player's own z, then waits the
    /// animation length plus 0.25 s in realtime. FadeOut removes control, hides the player and
    /// waits 0.25 s of scaled time. Other portals change scene at once.
    /// </summary>
    private IEnumerator Coroutine_ToNextLevel()
    {
        if (vacuum)
        {
            sceneScript.pScript.EnterPortal();

            Vector3 targetPos = new Vector3(transform.position.x, transform.position.y, sceneScript.player.transform.position.z);
            float animDuration = sceneScript.pScript.pAnim.PlayerVacuum(targetPos);

            yield return new WaitForSecondsRealtime(animDuration + 0.25f);
        }
        else if (fadeOut)
        {
            sceneScript.pScript.ControlEnabled(false);
            sceneScript.player.SetActive(false);
            yield return new WaitForSeconds(.25f);
        }

        // Set before the load so the next level can read it.
        sceneScript.lvlScript.playerCustomPosX = playerNextLvlCustomPosX;
        if (customSceneIndex < 0)
        {
            sceneScript.Scene_NextLevel();
        }
        else
        {
            sceneScript.Scene_ToCustomLevel(customSceneIndex, true);
        }
    }

    private void OnTriggerEnter2D(Collider2D _col)
    {
        if (_col.CompareTag("Player"))
        {
            if (!triggered)
            {
                triggered = true;
                // Switching the collider off also stops further enter events while the level
                // change runs.
                col.enabled = false;
                EnterTriggerFunctions?.Invoke();
                ToNextLevel();
            }
        }
    }

    /// <summary>
    /// Parses saveID as a SaveData_Choice_Key name; Enum.Parse throws on an unknown name. A stored
    /// choice of "sidekick" selects one scene index. Any other value, including the "" that unset
    /// choices read as, selects the other.
    /// </summary>
    public void SetCustomSceneIndex_FromSave(string saveID)
    {
        SaveData_Choice_Key _key = (SaveData_Choice_Key)Enum.Parse(typeof(SaveData_Choice_Key), saveID);
        if (SaveSystem.GetChoiceResult(_key) == "sidekick")
        {
            customSceneIndex = 219;
        }
        else
        {
            customSceneIndex = 220;
        }
    }
}
