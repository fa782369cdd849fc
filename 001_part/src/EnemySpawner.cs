/*
 * Spawns a configured number of random enemies across the width of the attached BoxCollider2D,
 * either immediately or after a delay. Spawned enemies can be put straight into alert mode. They
 * can also be registered with a TriggerByDead component, which is started once the whole batch
 * exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [SerializeField][Range(0, 10)] private int enemyCount;
    [SerializeField] private bool triggerAlertMode;

    [SerializeField] private bool checkTriggerByDead;

    [Header("Timing")]
    [SerializeField][Range(0, 10)] private float spawnDelayTime;


    [Header("Component")]
    [SerializeField] private TriggerByDead triggerByDead;

    private BoxCollider2D coll;
    private SceneController sceneController;


    // Setting up initial values
    void SetInitials()
    {
        // Lookups run only on the first call; a non-null scene controller means the collider was
        // already fetched too.
        if (sceneController != null) { return; }
        GameObject sceneControllerObj = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = sceneControllerObj.GetComponent<SceneController>();
        coll = GetComponent<BoxCollider2D>();
    }

    /// <summary>
    /// Spawn Enemies
    /// </summary>
    public void SpawnEnemies()
    {
        // Coroutine
        if (spawnDelayTime > 0)
        {
            // A positive delay needs a coroutine so the spawn waits without blocking; zero spawns
            // in the same call.
            StartCoroutine(Coroutine_SpawnEnemies());
        }
        // Direct
        else
        {
            SpawnEnemies_Spawn();
        }
    }

    // Coroutine: Spawn Enemies
    IEnumerator Coroutine_SpawnEnemies()
    {
        // Delay
        if (spawnDelayTime > 0)
        {
            yield return new WaitForSeconds(spawnDelayTime);
        }

        // Spawn Enemies
        SpawnEnemies_Spawn();
    }

    // Spawn Enemies
    void SpawnEnemies_Spawn()
    {
        SetInitials();

        // The checklist is emptied first, so it holds only this batch's enemies.
        if (checkTriggerByDead) { triggerByDead.checkList.Clear(); }

        // Unlike the spawn zone, the x range is centred on the transform and ignores the collider
        // offset. For example, x 5 and width 6 give x from 2 to 8.
        float collHalf = coll.size.x / 2;

        for (int i = 0; i < enemyCount; i++)
        {
            GameObject prefab = sceneController.enemyController.GetEnemyPrefab_Random().gameObject;

            Vector3 pos = new Vector3(Random.Range(transform.position.x - collHalf, transform.position.x + collHalf), transform.position.y, prefab.transform.position.z);

            // The enemy is instantiated inactive, then activated after its position is set.
            GameObject enemyObj = UnityUtils.InstantiateDisabled(prefab, pos, Quaternion.identity);
            enemyObj.SetActive(true);

            if (triggerAlertMode)
            {
                Enemy script = enemyObj.GetComponent<Enemy>();
                // Alert mode is started before the enemy is marked as seeing the player.
                script.eyeScript.AlertMode_Start();
                script.eyeScript.SeingPlayer_Set(true);
            }

            if (checkTriggerByDead) { triggerByDead.checkList.Add(enemyObj); }
        }

        // This runs only after the loop, so TriggerByDead starts with the full list of spawned
        // enemies.
        if (checkTriggerByDead) { triggerByDead.Start_Manually(); }
    }
}
