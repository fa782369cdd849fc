/*
 * Activates the listed chase sets one after another when enabled, with random pauses between them,
 * and gives each chase the scene's player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


// Firization - hand imposter chases


public class HandImposterChases : MonoBehaviour
{
    [SerializeField] List<GameObject> listChaseSets;
    SceneController sceneController;
    
    private void OnEnable()
    {
        StartCoroutine(Coroutine_SetChases());
    }
    private void SetInitials()
    {
        // init - 1
        if (sceneController != null) { return; }
        GameObject cameraHolder = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = cameraHolder.GetComponent<SceneController>();
    }

    IEnumerator Coroutine_SetChases()
    {
        foreach(GameObject chaseSet in listChaseSets)
        {
            chaseSet.SetActive(true);

            // Integer Random.Range excludes its upper bound, so each wait is a whole 1 to 4
            // seconds.
            yield return new WaitForSeconds(Random.Range(1, 5));
        }
    }

    public Player GetPlayer()
    {
        SetInitials();
        return sceneController.pScript;
    }
}
