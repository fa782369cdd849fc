using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drops one pickup, chosen at random from listPickups, at one of the spawn points chosen at
/// random (this object's position when there are none).
/// </summary>
public class PickupSpawner : MonoBehaviour
{
    [SerializeField] List<PickupTypes> listPickups = new List<PickupTypes>();
    [SerializeField] List<Transform> listSpawnPoints = new List<Transform>();

    SceneController sceneController;

    public void SpawnRandom()
    {
        if (listPickups.Count <= 0)
        {
            return;
        }

        if (sceneController == null)
        {
            sceneController = GameObject.FindGameObjectWithTag("MainCameraParent").GetComponent<SceneController>();
        }

        PickupTypes type = listPickups[Random.Range(0, listPickups.Count)];
        Vector3 pos = transform.position;
        if (listSpawnPoints.Count > 0)
        {
            pos = listSpawnPoints[Random.Range(0, listSpawnPoints.Count)].position;
        }

        sceneController.objectPool.GetObj_Pickup(type, pos);
    }
}
