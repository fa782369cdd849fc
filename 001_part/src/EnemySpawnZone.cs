/*
 * Spawns enemy prefabs at random x positions inside the attached BoxCollider2D's horizontal span,
 * either once, as an endless respawn chain, or on a repeating timer. Each path falls back to the
 * inspector-assigned prefab or list when the caller passes null. The single-spawn method is
 * shared: both the respawn chain and the timed coroutine create enemies through it, so every spawn
 * gets the same position and depth rules.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawnZone : MonoBehaviour
{
    [Header("Enemy")]
    [SerializeField] private Enemy predetermined_Enemy;
    [SerializeField] private List<Enemy> predetermined_Enemies;

    private Coroutine coroutine_createEnemy;

    private BoxCollider2D coll;
    private SceneController sceneScript;

    private void Awake()
    {
        GameObject obj = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = obj.GetComponent<SceneController>();

        coll = GetComponent<BoxCollider2D>();
    }

    // Return a random position
    public Vector3 GetSpawnPos()
    {
        // The collider's centre x is the transform x plus the collider offset. For example, x 10,
        // offset 1 and width 4 give a centre of 11 and a random x between 9 and 13. The y comes
        // from the transform and z starts at 0.
        float pos = transform.position.x + coll.offset.x;
        return new Vector3(Random.Range(pos - coll.size.x / 2, pos + coll.size.x / 2), transform.position.y, 0);
    }

    // Create an enemy
    public GameObject CreateEnemy(Enemy enemyPrefab)
    {
        // Usse predetermined enemy if it is not null
        Enemy tmpEnemyPrefab = enemyPrefab;
        if (enemyPrefab == null)
        {
            if (predetermined_Enemy != null) { tmpEnemyPrefab = predetermined_Enemy; }
        }
        // Null is returned when neither the argument nor the predetermined enemy gives a prefab.
        if (tmpEnemyPrefab == null) { return null; }

        Vector3 spawnPos = GetSpawnPos();
        // The random position keeps its x and y, but takes its depth from the prefab so the new
        // enemy keeps the prefab's z layering.
        spawnPos.z = tmpEnemyPrefab.transform.position.z;

        return Instantiate(tmpEnemyPrefab.gameObject, spawnPos, Quaternion.identity);
    }

    // Create an enemy - Loop - (When the enemy dies, create a new one)
    public void CreateEnemy_Loop(Enemy enemyPrefab)
    {
        // Usse predetermined enemy if it is not null
        Enemy tmpEnemyPrefab = enemyPrefab;
        if (enemyPrefab == null)
        {
            if (predetermined_Enemy != null) { tmpEnemyPrefab = predetermined_Enemy; }
        }

        // The prefab has already been resolved here, so the null fallback inside CreateEnemy is
        // not needed again.
        GameObject enemy = CreateEnemy(tmpEnemyPrefab);
        if (enemy == null) { return; }

        // The death listener calls this method again with the same prefab, so each death spawns a
        // replacement that is itself hooked the same way, with no end to the chain.
        enemy.GetComponent<Enemy>().OnDeath_TriggerFunctions.AddListener(
            () =>
            {
                CreateEnemy_Loop(tmpEnemyPrefab);
            }
        );
    }

    // Coroutine - Create an enemy
    public void Coroutine_CreateEnemy_Start(List<Enemy> list_enemyPrefab, float timeBetweenSpawn)
    {
        // Any running spawn coroutine is stopped first, so the zone drives at most one tracked
        // timer.
        Coroutine_CreateEnemy_Stop();
        coroutine_createEnemy = StartCoroutine(Coroutine_CreateEnemy(list_enemyPrefab, timeBetweenSpawn));
    }
    IEnumerator Coroutine_CreateEnemy(List<Enemy> list_enemyPrefab, float timeBetweenSpawn)
    {
        // Usse predetermined enemy if it is not null
        List<Enemy> enemyPrefabs = list_enemyPrefab;
        if (enemyPrefabs == null)
        {
            if (predetermined_Enemies != null) { enemyPrefabs = predetermined_Enemies; }
        }

        while (true)
        {
            // The wait comes before the spawn, so the first enemy appears one interval after
            // starting.
            yield return new WaitForSeconds(timeBetweenSpawn);

            // The integer overload of Random.Range excludes its maximum, so any index from 0 to
            // Count-1 can be picked.
            Enemy enemy = enemyPrefabs[Random.Range(0, enemyPrefabs.Count)];
            CreateEnemy(enemy);
        }
    }

    // Coroutine - Stop Create an enemy
    public void Coroutine_CreateEnemy_Stop()
    {
        if (coroutine_createEnemy == null) { return; }

        StopCoroutine(coroutine_createEnemy);
        coroutine_createEnemy = null;
    }
}
