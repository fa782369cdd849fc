/*
 * Spawns one car at a time from a pool of Car objects at the edge of the camera view.
 * StartCarSpawn is called at Start and by each car as it leaves. It clears carCreated and starts a
 * coroutine that waits a random time within spawnTime, picks an inactive car, places it at the
 * camera's x plus or minus camDifX, sets it heading toward the camera, and activates it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class CarSpawner : MonoBehaviour
{
    public bool spawnCars;
    public Vector2 spawnTime;
    public float camDifX;
    public bool twoDirection;
    public List<Car> carList;

    [HideInInspector] public bool carCreated;
    [HideInInspector] public SceneController sceneScript;

    GameObject activeCar;


    void Awake()
    {
        GameObject cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = cameraParent.GetComponent<SceneController>();
    }

    void Start()
    {
        if (spawnCars)
        {
            StartCarSpawn();
        }
    }

    public void StartCarSpawn()
    {
        if (spawnCars)
        {
            carCreated = false;
            StartCoroutine(CarSpawn());
        }
    }

    IEnumerator CarSpawn()
    {
        float waitTime = Random.Range(spawnTime.x, spawnTime.y);
        yield return new WaitForSeconds(waitTime);

        // With no player yet, and no car created, the coroutine starts itself again after another
        // random wait.
        if(sceneScript.player != null && !carCreated)
        {
            int rand = Random.Range(0, carList.Count);

            // Rerolls every quarter second until it lands on an inactive car. If all cars are
            // active, it keeps waiting.
            while (carList[rand].gameObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(0.25f);
                rand = Random.Range(0, carList.Count);
            }

            int rand2 = 0;
            if (twoDirection)
            {
                rand2 = Random.Range(0, 2);
            }
            // rand2 of 0 puts the car on the right, heading left, and 1 puts it on the left,
            // heading right. Example: camera x 10 and camDifX 15 with rand2 0 gives x 25. Without
            // twoDirection, rand2 is always 0.
            carList[rand].transform.position = new Vector3(sceneScript.cam.transform.position.x + camDifX * (rand2 == 0 ? 1 : -1), carList[rand].transform.position.y, carList[rand].transform.position.z);
            carList[rand].SetDirection(rand2 == 0);
            carList[rand].gameObject.SetActive(true);

            carCreated = true;
        }
        else if (!carCreated)
        {
            StartCoroutine(CarSpawn());
        }
    }
}
