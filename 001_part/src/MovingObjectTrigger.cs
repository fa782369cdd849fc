/*
 * Pauses a MovingObject when a collider on layer 15 enters this trigger, and resumes it when that
 * collider leaves. While the object is stopped, a coroutine checks every 0.5 s whether the
 * contacted object has become null and, if so, resumes movement. The parent script comes from the
 * Inspector or from the nearest MovingObject in the parents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingObjectTrigger : MonoBehaviour
{
    [Header("Trigger Exceptions")] [Tooltip("Obj will contact with these trigger colls.")] [SerializeField]
    private List<Collider2D> listColl_TriggerExceptions;

    [Header("Ignored Colliders")]
    [Tooltip("Obj will contact will ignore these colliders.")]
    [SerializeField]
    private List<Collider2D> listColl_TriggerIgnored;

    [SerializeField] [Tooltip("If null, will use parent script.")]
    private MovingObject parentScript;

    private GameObject objOnContact;
    private Coroutine updateSlowCoroutine;

    private IEnumerator UpdateSlow(float time)
    {
        // The loop ends quietly if something else clears the parent's stop flag, and it then
        // leaves updateSlowCoroutine set.
        while (parentScript.stop)
        {
            // This catches a destroyed contact object, which never produces an exit event.
            if (objOnContact == null)
            {
                ContinueMoving();

                updateSlowCoroutine = null;
                yield break;
            }

            yield return new WaitForSeconds(time);
        }
    }

    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.layer != 15)
            return;


        if (listColl_TriggerIgnored.Contains(_coll)) return;

        // Trigger colliders are skipped unless they are listed as exceptions.
        if (_coll.isTrigger && !listColl_TriggerExceptions.Contains(_coll)) return;
        if (_coll.gameObject.CompareTag("WallTrigger")) return;


        parentScript.Stop();
        // Only the most recent entering object is tracked, so a second object that enters
        // overwrites the first.
        objOnContact = _coll.gameObject;


        if (updateSlowCoroutine == null)
        {
            updateSlowCoroutine = StartCoroutine(UpdateSlow(0.5f));
        }
    }

    private void OnTriggerExit2D(Collider2D _coll)
    {
        if (objOnContact == null) return;
        // Exits from any collider other than the tracked one do not resume movement.
        if (_coll.gameObject != objOnContact) return;
        ContinueMoving();


        if (updateSlowCoroutine != null)
        {
            StopCoroutine(updateSlowCoroutine);
        }

        updateSlowCoroutine = null;
    }

    private void Awake()
    {
        if (parentScript == null)
        {
            parentScript = GetComponentInParent<MovingObject>();
        }
    }

    private void ContinueMoving()
    {
        parentScript.stop = false;
        objOnContact = null;
    }
}
