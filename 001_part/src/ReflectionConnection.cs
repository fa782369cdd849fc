/*
 * Feeds a linked Reflection the offset it subtracts from its ground line. The offset is scaled
 * from how far this object stands above its own ground height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReflectionConnection : MonoBehaviour
{
    [SerializeField, Range(0, 1)]
    private float objRefDiffMultiplier;
    [SerializeField]
    private Reflection reflection;
    public float objGroundPosY;

    private SceneController sceneController;

    private void Start()
    {
        GameObject eventPassObject = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = eventPassObject.GetComponent<SceneController>();

        if (reflection != null)
        {
            // Links back so that Reflection's Coroutine_Update can start this loop too.
            reflection.refConnection = this;
        }

        if (sceneController.reflectionScene)
        {
            Start_Coroutine_Update();
        }
    }

    public void Start_Coroutine_Update()
    {
        StartCoroutine(Coroutine_Update());
    }

    private IEnumerator Coroutine_Update()
    {
        while (true)
        {
            // Heights of 0.1 or less count as grounded and give 0. For example, y 2.5 with
            // objGroundPosY 0.5 and a multiplier of 0.5 gives 2 × 0.5 = 1, so the reflection sits
            // 1 unit lower.
            float objGroundRefDiff = transform.position.y - objGroundPosY;
            if (objGroundRefDiff > 0.1f)
            {
                reflection.groundPosYDiff = objGroundRefDiff * objRefDiffMultiplier;
            }
            else
            {
                reflection.groundPosYDiff = 0;
            }
            yield return null;
        }
    }
}
