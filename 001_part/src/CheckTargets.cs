/*
 * Once enabled, finds the SceneController under the MainCameraParent-tagged object and polls the
 * target list every 0.3 seconds of real time until no target is alive, then the coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckTargets : MonoBehaviour
{
    [SerializeField] List<GameObject> targets;
    private SceneController sceneScript;

    private void OnEnable()
    {
        GameObject camParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = camParent.GetComponent<SceneController>();

        StartCoroutine(CheckTargetsStatus(0.3f));
    }

    IEnumerator CheckTargetsStatus(float time)
    {
        bool gameFinished = false;
        while(!gameFinished)
        {
            // Real-time waits keep polling even while Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(time);

            gameFinished = true;
            foreach (GameObject go in targets)
            {
                // Destroyed targets count as finished, so an empty or fully destroyed list ends
                // the loop after the first wait.
                if (go != null)
                {
                    if (go.GetComponent<Enemy>().Get_Alive())
                    {
                        gameFinished = false; // wait for check again
                        break;
                    }
                }
            }
        }
    }
}
