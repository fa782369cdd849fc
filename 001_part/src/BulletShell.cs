/*
 * Makes a spent shell ride along with a glue surface and later detach from it, and hides the shell
 * if it falls fast. On enable, a loop checks the Rigidbody2D every half second. The loop stops
 * once the body is at rest, keeps polling while vertical velocity is at or above -400, and
 * deactivates the object if it falls faster. Trigger stay parents the shell under the touching
 * collider's parent. Trigger exit schedules a delayed unparent, which a later stay cancels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletShell : MonoBehaviour {
    [HideInInspector] public MovingObject parentMovingObj;

    private Rigidbody2D rBody;
    private CapsuleCollider2D coll;
    private Coroutine parentExitCoroutine;

    private void OnEnable() {
        rBody = GetComponent<Rigidbody2D>();
        coll = GetComponent<CapsuleCollider2D>();
        StartCoroutine(Update_Slow());
    }
    private IEnumerator Update_Slow(float time = 0.5f) {
        while (true) {
            yield return new WaitForSeconds(time);
            // Example: a velocity of (0, -500) fails the -400 test, so the shell is deactivated
            // and the loop ends. A zero velocity ends the loop without hiding the shell.
            if (rBody.velocity != Vector2.zero) {
                if (rBody.velocity.y >= -400f) {
                    continue;
                }
                gameObject.SetActive(false);
            }
            break;
        }
    }

    protected void OnTriggerStay2D(Collider2D _coll) {
        // Only colliders tagged WallGlue qualify. An object has one tag, so the other half of the
        // test is settled by layer 15. The parent check keeps a shell that is already attached
        // from being reparented every frame.
        if (
            (_coll.gameObject.layer == 15
            || _coll.gameObject.CompareTag("Wall")
            ) && _coll.gameObject.CompareTag("WallGlue")
            && transform.parent != _coll.transform.parent
            ) {
            // Cancels a pending detach, so a shell that briefly leaves and re-enters a trigger
            // stays attached.
            if (parentExitCoroutine != null) {
                StopCoroutine(parentExitCoroutine);
                parentExitCoroutine = null;
            }
            transform.SetParent(_coll.transform.parent);
        }
    }


    protected void OnTriggerExit2D(Collider2D _coll) {
        if (
            (_coll.gameObject.layer == 15
            || _coll.gameObject.CompareTag("Wall")
            ) && _coll.gameObject.CompareTag("WallGlue")
            && transform.parent == _coll.transform.parent
            ) {
            float time = 0.3f;
            // Stores the parent's MovingObject in the public field, or null if the parent has
            // none, before the detach is scheduled.
            parentMovingObj = _coll.transform.parent.GetComponent<MovingObject>();
            if (parentMovingObj != null) {
                time = 0.3f;
            }
            Start_ParentExitCoroutine(time);
        }
    }
    private void Start_ParentExitCoroutine(float time) {
        if (parentExitCoroutine != null) {
            StopCoroutine(parentExitCoroutine);
            parentExitCoroutine = null;
        }
        // StartCoroutine cannot run on an inactive object, so in that case the detach is attempted
        // at once.
        if (gameObject.activeInHierarchy) {
            parentExitCoroutine = StartCoroutine(ParentExitCoroutine(time));
        }
        else {
            ParentExit();
        }
    }
    private IEnumerator ParentExitCoroutine(float time) {
        yield return new WaitForSeconds(time);
        ParentExit();
        parentExitCoroutine = null;
    }
    private void ParentExit() {
        if (transform.parent == null) {
            return;
        }
        // Detaches to the scene root only when both the shell and its current parent are active in
        // the hierarchy. In any other case the shell keeps its parent.
        if (!gameObject.activeInHierarchy) {
            return;
        }
        if (!transform.parent.gameObject.activeInHierarchy) {
            return;
        }
        transform.SetParent(null);
    }
}
