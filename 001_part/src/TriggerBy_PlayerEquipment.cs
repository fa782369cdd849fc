/*
 * Polls save data every 0.3 s of real time until the required equipment is owned. It then waits
 * delay seconds and starts its enable/disable coroutines and UnityEvent once. With hasShield off
 * nothing is required, so it fires after the first poll plus the delay. Start begins polling
 * unless onlyStartManually is set; Trigger_Manually stops polling and fires at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TriggerBy_PlayerEquipment : Trigger
{
    [Header("Check")]
    [SerializeField] private bool hasShield;

    [Header("Trigger")]
    public List<ObjWithValue> enabledObjList;
    public List<ObjWithValue> disabledObjList;

    public UnityEvent TriggerFunctions;

    public float delay;

    [SerializeField] private bool onlyStartManually;

    private Coroutine coroutine_CheckTargets;

    //Scene Reference
    private SceneController sceneController;

    private void Start()
    {
        if (!onlyStartManually)
            Start_Manually();

        GameObject ssRef = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = ssRef.GetComponent<SceneController>();
    }

    public void Start_Manually()
    {
        // Ignored while a poll is already running, so a second call never starts a parallel poll.
        if (coroutine_CheckTargets != null)
            return;

        coroutine_CheckTargets = StartCoroutine(CheckTargets(.3f));
    }

    private System.Collections.IEnumerator CheckTargets(float time)
    {
        bool equipmentOwned = false;

        while (!equipmentOwned)
        {
            yield return new WaitForSecondsRealtime(time);

            equipmentOwned = true;

            if(hasShield)
            {
                // Each pass starts out satisfied, and only a missing shield, when one is required,
                // sends it round again.
                if (!SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Shield))
                    equipmentOwned = false;
            }
        }

        yield return new WaitForSecondsRealtime(delay);

        Trigger();


        coroutine_CheckTargets = null;
    }

    private void CheckTargets_Stop()
    {
        if (coroutine_CheckTargets == null)
            return;

        StopCoroutine(coroutine_CheckTargets);
        coroutine_CheckTargets = null;
    }

    public void Trigger_Manually()
    {
        CheckTargets_Stop();

        // This keeps Start from starting a poll if Trigger_Manually runs first.
        onlyStartManually = true;
        Trigger();
    }

    public void Trigger()
    {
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
}
