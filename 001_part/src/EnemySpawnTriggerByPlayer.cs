/*
 * The first time a Player-tagged collider enters, activates every inactive object in enemyList and
 * destroys itself. enterTimes stops a second entry from repeating this before the deferred Destroy
 * takes effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawnTriggerByPlayer : MonoBehaviour
{
    public List<GameObject> enemyList;

    private int enterTimes;

    private void SpawnEnemies()
    {
        foreach (GameObject obj in enemyList)
        {
            if (!obj.activeInHierarchy)
            {
                obj.SetActive(true);
            }
        }
    }

    protected void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            enterTimes++;
            if (enterTimes <= 1)
            {
                SpawnEnemies();
                Destroy(gameObject);
            }
        }
    }
}
