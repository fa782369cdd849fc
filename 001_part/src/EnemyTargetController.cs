/*
 * Polls this enemy every quarter second. Once the enemy is dead, it blocks the player's firing,
 * waits beforeCinematicTime, then sets the player to walking speed and lets them move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyTargetController : MonoBehaviour
{
    public float beforeCinematicTime;

    private bool killScriptTriggered;

    private Enemy eScript;

    private void Start()
    {
        eScript = GetComponent<Enemy>();
        StartCoroutine(UpdateSlow(0.25f));
    }

    /// <summary>
    /// Update this object slowly (in loop)
    /// </summary>
    /// <param name="time">Time between loops</param>
    /// <returns></returns>
    private IEnumerator UpdateSlow(float time)
    {
        while (!killScriptTriggered)
        {
            yield return new WaitForSeconds(time);
            // The flag ends the polling loop, so the cinematic starts only once.
            if (!eScript.Get_Alive()) { killScriptTriggered = true; StartCoroutine(StartCinematic(beforeCinematicTime)); }
        }
    }

    private IEnumerator StartCinematic(float time)
    {
        // Firing stays disabled; the routine never turns it back on.
        eScript.sceneController.pScript.CanFireChange(false);

        yield return new WaitForSeconds(time);

        eScript.sceneController.pScript.moveSpeed = eScript.sceneController.pScript.walkSpeed;
        eScript.sceneController.pScript.CanMoveChange(true);

        yield break;
    }
}
