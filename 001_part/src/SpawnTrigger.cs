/*
 * Every 0.25 s of real time, checks whether every object in targetList is null or destroyed. Once
 * that holds, it instantiates spawnObj a single time at the world origin and destroys itself. An
 * empty list already counts as cleared, so it spawns on the first check.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnTrigger : MonoBehaviour
{
    public List<GameObject> targetList;
    public GameObject spawnObj;

    private bool triggered;

    private void Start()
    {
        StartCoroutine(UpdateSlow(.25f));
    }


    private System.Collections.IEnumerator UpdateSlow(float time)
    {
        bool allTargetsDead = false;

        while (!triggered)
        {
            yield return new WaitForSecondsRealtime(time);

            allTargetsDead = true;

            foreach (GameObject obj in targetList)
            {
                if (obj != null)
                {
                    allTargetsDead = false;
                    break;
                }
            }

            if (allTargetsDead)
            {
                triggered = true;
                Instantiate(spawnObj, new Vector3(0, 0, 0), Quaternion.identity);
            }
        }

        Destroy(gameObject);
    }
}
