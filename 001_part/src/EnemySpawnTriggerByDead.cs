/*
 * Watches a set of enemies, checking every 0.3 seconds; once none reports alive, it waits
 * spawnDelay, activates each listed spawn enemy and fires an event. A spawn that overlaps a solid
 * wall collider within radius 1 is retried every 0.25 seconds until it succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EnemySpawnTriggerByDead : MonoBehaviour {

    public List<GameObject> enemyCheckList;
    [HideInInspector]
    public List<Enemy> enemyScriptCheckList;

    public float spawnDelay;
    public List<GameObject> enemySpawnList;

    public UnityEvent TriggerFunctions;



    private void Start()
    {
        enemyScriptCheckList = new List<Enemy>();
        foreach (GameObject obj in enemyCheckList)
        {
            // A missing Enemy component gives a null entry, which the check loop skips, so it
            // counts as dead.
            enemyScriptCheckList.Add(obj.GetComponent<Enemy>());
        }
        StartCoroutine(CheckTargets(0.3f));
    }

    private IEnumerator CheckTargets(float time)
    {
        bool allTargetsDead = false;

        while(!allTargetsDead)
        {
            yield return new WaitForSeconds(time);

            // Assumes every target is dead until a live one is found; an empty check list
            // therefore passes on the first check, after 0.3 s.
            allTargetsDead = true;
            foreach (Enemy script in enemyScriptCheckList)
            {
                if(script != null)
                {
                    if (script.Get_Alive())
                    {
                        allTargetsDead = false;
                        break;
                    }
                }
            }


            // allTargetsDead stays true after spawning, so the while loop exits and spawning
            // happens only once.
            if (allTargetsDead)
            {
                yield return new WaitForSeconds(spawnDelay);
                SpawnEnemies();
            }
        }
    }
    private void SpawnEnemies()
    {
        foreach(GameObject obj in enemySpawnList)
        {
            SpawnEnemy(obj);
        }

        TriggerFunctions.Invoke();
    }

    private bool SpawnEnemy(GameObject enemy, bool canStartCoroutine = true)
    {
        if (enemy == null)
        {
            return false;
        }

        // An already active enemy counts as spawned and is left as it is.
        if (enemy.activeInHierarchy)
        {
            return true;
        }


        foreach (Collider2D coll in Physics2D.OverlapCircleAll(enemy.transform.position, 1f, LayerMasks.Wall))
        {
            // Trigger colliders on the wall layer do not block a spawn; only solid ones do.
            if (coll.isTrigger)
            {
                continue;
            }

            // We have overlap!
            if (canStartCoroutine)
            {
                // The retry coroutine calls back with false, so a failed retry never starts
                // another coroutine; the loop keeps retrying on its own.
                StartCoroutine(Coroutine_SpawnEnemies_TryAgain(enemy));
            }
            Debug.Log("Enemy spawn overlap. - " + enemy);
            return false;
        }


        enemy.SetActive(true);
        // Requires an EnemyEye in the spawned enemy's children; it makes the enemy see the player
        // as soon as it appears.
        enemy.GetComponentInChildren<EnemyEye>().SeePlayer();

        return true;
    }
    private IEnumerator Coroutine_SpawnEnemies_TryAgain(GameObject enemy)
    {
        do
        {
            yield return new WaitForSeconds(0.25f);
        }
        while (!SpawnEnemy(enemy, false));
    }

}
