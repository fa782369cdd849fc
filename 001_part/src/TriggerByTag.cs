/*
 * Starts its listed enable/disable coroutines and UnityEvent when a collider tagged tagToCompare
 * enters, optionally after waitBeforeTriggerTime seconds. When objToCompare is set, only that
 * exact object counts. By default it fires once and disables its collider; dontDisableAfterTrigger
 * keeps the collider on and re-arms on every entry. The same path can be started from code through
 * TriggerEvents_Manually or TriggerEvents_OnStart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TriggerByTag : Trigger
{
    [SerializeField] private string tagToCompare = "Player";

    [Tooltip("Optional")]
    [SerializeField] private GameObject objToCompare;

    public List<ObjWithValue> enabledObjList;
    public List<ObjWithValue> disabledObjList;

    public UnityEvent TriggerFunctions;

    [SerializeField][Range(0, 100)] private float waitBeforeTriggerTime;
    [SerializeField] private bool dontDisableAfterTrigger;

    private Coroutine coroutine_waitBefore_triggerEvents;

    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.CompareTag(tagToCompare))
        {
            if (objToCompare != null)
            {
                //check final object
                if (objToCompare != _coll.gameObject)
                    return;
            }

            enterTimes++;

            if (enterTimes <= 1)
            {
                TriggerEvents_Manually();

                if (dontDisableAfterTrigger)
                {
                    // Resetting the count lets the next entry pass the enterTimes check again, so
                    // every entry triggers.
                    enterTimes = 0;
                    return;
                }

                coll.enabled = false;
            }
        }
    }

    public void TriggerEvents_OnStart()
    {
        triggeredOnStart = true;

        TriggerEvents_Manually();
    }

    public void TriggerEvents_Manually()
    {
        // Called first so the inherited setup is done before coll is used here, even when this
        // runs from code.
        SetInitials();

        if (!dontDisableAfterTrigger)
            coll.enabled = false;

        // A delay of zero fires within this call. A positive delay goes through the coroutine,
        // which StopTriggerCoroutine can cancel.
        if (waitBeforeTriggerTime <= 0)
        {
            TriggerEvents();
            return;
        }

        coroutine_waitBefore_triggerEvents = StartCoroutine(WaitBefore_TriggerEvents());
    }

    public void StopTriggerCoroutine()
    {
        if (coroutine_waitBefore_triggerEvents == null)
            return;

        StopCoroutine(coroutine_waitBefore_triggerEvents);
        coroutine_waitBefore_triggerEvents = null;
    }

    private void TriggerEvents()
    {
        // An inactive object cannot start coroutines, so nothing runs then, not even the
        // UnityEvent.
        if (!gameObject.activeInHierarchy)
            return;

        //enables disables obj listed
        foreach (ObjWithValue obj in enabledObjList)
        {
            StartCoroutine(EnableObj(obj.obj, obj.value));
        }

        foreach (ObjWithValue obj in disabledObjList)
        {
            StartCoroutine(DisableObj(obj.obj, obj.value));
        }

        //then trigger more and remove from list
        TriggerFunctions.Invoke();
    }

    private IEnumerator WaitBefore_TriggerEvents()
    {
        if (waitBeforeTriggerTime > 0)
        {
            // This delay uses scaled time, so it does not pass while timeScale is 0.
            yield return new WaitForSeconds(waitBeforeTriggerTime);
        }

        TriggerEvents();
        coroutine_waitBefore_triggerEvents = null;
    }
}
