/*
 * Base for characters that can be launched off moving platforms. Awake caches the Keycard_Pocket,
 * the Rigidbody2D and the starting gravity scale. LaunchFromPlatform restarts two coroutines. One
 * applies a shrinking series of impulses. The other keeps coroutine_noContactOnLaunch non-null for
 * 0.1 seconds, so a non-null value marks the moment just after a launch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour {
    [Header("Base")]
    [Range(0f, 5f)] public float movingPlatformExitTime;
    [Range(0f, 1f)] public float movingPlatformMovementVelocityDecreaseOverTime;
    [HideInInspector] public MovingObject parentMovingObj;
    [HideInInspector] public Keycard_Pocket keycardPocket;
    [HideInInspector] public Rigidbody2D rBody;
    [HideInInspector] public float gravityScaleOnBeginning;
    [HideInInspector] public Coroutine parentExitMovementVelocityCoroutine;
    [HideInInspector] public Coroutine coroutine_launchFromPlatformForce;
    [HideInInspector] public Coroutine coroutine_noContactOnLaunch;

    protected void Awake() {
        keycardPocket = GetComponent<Keycard_Pocket>();
        rBody = GetComponent<Rigidbody2D>();
        gravityScaleOnBeginning = rBody.gravityScale;
    }

    public void LaunchFromPlatform(Vector2 force) {
        NoContactOnLaunch();
        // Stops the previous launch first, so only one launch force runs at a time.
        if (coroutine_launchFromPlatformForce != null) {
            StopCoroutine(coroutine_launchFromPlatformForce);
        }
        coroutine_launchFromPlatformForce = StartCoroutine(Coroutine_LaunchFromPlatformForce(force));
    }
    /// <summary>
    /// Clears the handle even when nothing was running, so callers can always test it for null.
    /// </summary>
    protected void Coroutine_LaunchFromPlatformForce_Stop() {
        if (coroutine_launchFromPlatformForce != null) {
            StopCoroutine(coroutine_launchFromPlatformForce);
        }
        coroutine_launchFromPlatformForce = null;
    }
    protected IEnumerator Coroutine_LaunchFromPlatformForce(Vector2 force) {
        // Each step applies the impulse and then scales it by 0.05. Example: a force of magnitude
        // 10 gives impulses of 10, 0.5 and 0.025 before it drops under 0.01. The loop also ends
        // early once upward velocity is below 1 after a step.
        while (force.magnitude > 0.01f) {
            rBody.AddForce(force, ForceMode2D.Impulse);
            force *= 0.05f;
            yield return new WaitForFixedUpdate();
            if (rBody.velocity.y < 1f) {
                break;
            }
        }
        coroutine_launchFromPlatformForce = null;
    }


    public void NoContactOnLaunch() {
        if (coroutine_noContactOnLaunch != null) {
            StopCoroutine(coroutine_noContactOnLaunch);
        }
        coroutine_noContactOnLaunch = StartCoroutine(Coroutine_NoContactOnLaunch());
    }
    protected void Coroutine_NoContactOnLaunch_Stop() {
        if (coroutine_noContactOnLaunch != null) {
            StopCoroutine(coroutine_noContactOnLaunch);
        }
        coroutine_noContactOnLaunch = null;
    }
    protected IEnumerator Coroutine_NoContactOnLaunch() {
        yield return new WaitForSeconds(0.1f);
        // Clearing the handle is what ends the no-contact window.
        coroutine_noContactOnLaunch = null;
    }

}
