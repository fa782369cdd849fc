/*
 * Manages a scene's enemies and is reachable through the static Instance set in Awake. It respawns
 * enemies after a delay, removes all enemies tagged "Enemy" (optionally keeping listed bosses) and
 * looks up prefabs by type and level. It also runs the scene alarm, which starts directly or after
 * alarmDelay. The alarm alerts enemies through their eyes, raises music intensity when configured,
 * fires event_Alarm and triggers the scene's alarm objects. The dontSpawnEnemies flag, set by the
 * destroy methods, cancels any respawn still waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EnemyController : MonoBehaviour
{
    [Header("Prefab")]
    public List<EnemyDetail> enemyList;
    /// <summary>
    /// Prefab table entry; GetEnemyPrefab matches on the pair of type and level.
    /// </summary>
    [System.Serializable]
    public class EnemyDetail
    {
        public EnemyType enemyType;
        public int level;
        public Enemy enemy;
    }

    [System.Serializable]
    public class EnemyTypeLevel
    {
        public EnemyType enemyType;
        public int level;

        public EnemyTypeLevel(EnemyType enemyType, int level)
        {
            this.enemyType = enemyType;
            this.level = level;
        }
    }

    [Header("Boss In Scene")]
    public List<Enemy> listBossesInScene;
    #region Alarm
    [Header("Alarm")]
    [SerializeField, Range(0, 5)] private float alarmDelay;
    public bool triggerAllEnemies = false;
    [SerializeField] private bool movableEnemiesAfterTrigger = false;
    [SerializeField] private bool triggerAlarmObjs = true;
    public UnityEvent event_Alarm;
    #endregion
    #region Music
    [Header("Music")]
    [SerializeField] private bool increaseIntensityOnAlarm = false;
    #endregion
    [HideInInspector] public bool alarm = false;
    [HideInInspector] public EnemyMergeController enemyMergeController;

    /// <summary>
    /// Each Awake overwrites this, so it returns the most recently awakened controller.
    /// </summary>
    public static EnemyController Instance { get; set; }
    [HideInInspector] public bool dontSpawnEnemies { get; set; }

    private SceneController sceneController;

    private void Awake()
    {
        Instance = this;

        // Requires an object tagged "MainCameraParent" carrying a SceneController, which the alarm
        // and music methods use.
        GameObject obj = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = obj.GetComponent<SceneController>();
        enemyMergeController = GetComponent<EnemyMergeController>();
    }

    /// <summary>
    /// Hides the enemy at once; the coroutine later moves, resurrects, refills and shows it.
    /// delayTime is whole seconds, and 0 or less respawns without waiting.
    /// </summary>
    public void SpawnEnemy(Enemy enemy, Vector3 pos, int delayTime)
    {
        if (dontSpawnEnemies) { return; }

        enemy.gameObject.SetActive(false);
        StartCoroutine(Coroutine_SpawnEnemy(enemy, pos, delayTime));
    }
    /// <summary>
    /// dontSpawnEnemies is checked again after the wait, so destroying all enemies during the delay
    /// cancels respawns already queued; an enemy marked not to spawn again stays hidden.
    /// </summary>
    IEnumerator Coroutine_SpawnEnemy(Enemy enemy, Vector3 pos, int delayTime)
    {
        if (dontSpawnEnemies) { yield break; }

        if (delayTime > 0)
        {
            yield return new WaitForSeconds(delayTime);
        }

        if (dontSpawnEnemies) { yield break; }

        if (enemy != null)
        {
            if (!enemy.GetSpawnAgainAfterDeath())
            {
                yield break;
            }

            enemy.transform.position = pos;

            enemy.Resurrect();
            enemy.Health_Set(enemy.healthMax);
            enemy.gameObject.SetActive(true);
        }
    }

    #region Destroying Enemies
    /// <summary>
    /// Blocks respawns first, then turns off respawning for each tagged Enemy not in the exclusion
    /// list and destroys it; a null or empty list destroys them all.
    /// </summary>
    private void DestroyAllEnemies(List<Enemy> listExcludedEnemies)
    {
        dontSpawnEnemies = true;

        GameObject[] listObjEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        Enemy enemyScript;

        foreach (GameObject obj in listObjEnemies)
        {
            enemyScript = obj.GetComponent<Enemy>();

            if (enemyScript == null)
            {
                continue;
            }

            if (listExcludedEnemies != null && listExcludedEnemies.Count > 0)
            {
                if (listExcludedEnemies.Contains(enemyScript))
                {
                    continue;
                }
            }

            enemyScript.SetSpawnAgainAfterDeath(false);
            enemyScript.Destroy(false, false);
        }
    }
    public void DestroyAllEnemies()
    {
        DestroyAllEnemies(null);
    }
    public void DestroyAllEnemies_WithoutBoss()
    {
        DestroyAllEnemies(listBossesInScene);
    }
    #endregion

    #region Return Enemy
    /// <summary>
    /// Returns the first matching entry, or null when none matches.
    /// </summary>
    public Enemy GetEnemyPrefab(EnemyType enemyType, int lvl)
    {
        Enemy enemy = null;

        foreach (EnemyDetail e in enemyList)
        {
            if (e.enemyType == enemyType && e.level == lvl)
            {
                enemy = e.enemy; break;
            }
        }

        return enemy;
    }
    /// <summary>
    /// Picks uniformly by index; enemyList must hold at least one entry.
    /// </summary>
    public Enemy GetEnemyPrefab_Random()
    {
        int rand = Random.Range(0, enemyList.Count);

        return enemyList[rand].enemy;
    }
    #endregion
    #region Alarm
    /// <summary>
    /// The alarm flag makes later calls return immediately while it stays true.
    /// </summary>
    public void Alarm_Begin()
    {
        if (alarm) { return; }

        alarm = true;

        if (triggerAllEnemies)
        {
            TriggerAllEnemies();
        }

        Music_SetIntensity_Max();

        event_Alarm?.Invoke();

        if (triggerAlarmObjs)
        {
            foreach (AlarmObj obj in sceneController.listAlarmsInScene)
            {
                obj.Alarm_Trigger();
            }
        }
    }
    public void Alarm_Begin_Delayed()
    {
        StartCoroutine(Coroutine_Alarm_Begin_Delayed());
    }
    /// <summary>
    /// Alerts all enemies at once and clears triggerAllEnemies, so the later Alarm_Begin does not
    /// alert them again and EnemyEye stops showing the awareness pulse. Music rises now; the rest
    /// follows after alarmDelay seconds. Each call starts its own coroutine, but Alarm_Begin acts
    /// only once.
    /// </summary>
    IEnumerator Coroutine_Alarm_Begin_Delayed()
    {
        if (triggerAllEnemies){ TriggerAllEnemies(); triggerAllEnemies = false; }
        Music_SetIntensity_Max();

        if (alarmDelay > 0)
        {
            yield return new WaitForSeconds(alarmDelay);
        }

        Alarm_Begin();
    }

    /// <summary>
    /// When configured, enemies are allowed to move; every enemy then enters alert mode, which a
    /// blind eye ignores.
    /// </summary>
    public void TriggerAllEnemies()
    {
        GameObject[] listObjEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        Enemy eScript;

        foreach (GameObject obj in listObjEnemies)
        {
            eScript = obj.GetComponent<Enemy>();

            if (eScript == null) { continue; }

            if (movableEnemiesAfterTrigger)
            {
                eScript.SetCanMove(true);
            }

            eScript.eyeScript.AlertMode_Start();
        }
    }
    #endregion
    #region Music
    /// <summary>
    /// Changes music only when increaseIntensityOnAlarm is set, passing 1 for maximum and 0 for
    /// minimum.
    /// </summary>
    public void Music_SetIntensity_Max()
    {
        if (!increaseIntensityOnAlarm) { return; }

        sceneController.soundScript.Music_SetIntensity(1);
    }
    public void Music_SetIntensity_Min()
    {
        if (!increaseIntensityOnAlarm) { return; }

        sceneController.soundScript.Music_SetIntensity(0);
    }
    #endregion
}
