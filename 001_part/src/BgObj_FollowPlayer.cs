/*
 * Every half second mirrors this object horizontally so it turns toward the player once the player
 * passes it by more than one unit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BgObj_FollowPlayer : MonoBehaviour
{
    private SceneController sceneController;


    private void Awake()
    {
        // Get controller
        GameObject mainCameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCameraParent.GetComponent<SceneController>();

        StartCoroutine(Update_Slow());
    }

    private IEnumerator Update_Slow()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            // At x=0 with positive scale, a player at 1.5 flips it; once negative it flips back
            // only when the player is below -1, so a player within one unit causes no flipping.
            if (transform.localScale.x >= 0 && sceneController.player.transform.position.x > transform.position.x + 1f)
            {
            }
            else if (transform.localScale.x < 0 && sceneController.player.transform.position.x < transform.position.x - 1f)
            {
            }
            else { continue; }

            // Otherwise, flip
            transform.localScale = new Vector3(transform.localScale.x * -1f, transform.localScale.y, transform.localScale.z);
        }
    }
}
