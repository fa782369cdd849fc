/*
 * Polls enemies and breakable objects until all listed enemies are dead or gone and no breakable
 * one remains. It then waits delay seconds and starts its enable/disable coroutines and
 * UnityEvent. Start begins polling unless onlyStartManually is set and registers with the scene
 * controller, and Trigger deregisters it. Trigger_Manually and Trigger_OnStart stop polling and
 * fire at once; Trigger_OnStart also makes a later Start skip polling and registration.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TriggerByDead : Trigger
{
    public List<GameObject> checkList;
    public List<BreakableObj> checkList_BreakableObj;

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
        if (triggeredOnStart)
            return;

        if (!onlyStartManually)
            Start_Manually();

        SetInitials_Ref();

        sceneController.TriggerByDead_AddTrigger(this);
    }

    /// <summary>
    /// Finds the scene controller by tag only once. Trigger calls this too, because it can run
    /// before Start.
    /// </summary>
    private void SetInitials_Ref()
    {
        if (sceneController != null)
            return;

        GameObject ssRef = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = ssRef.GetComponent<SceneController>();
    }

    /// <summary>
    /// Ignored while a poll is already running, so repeated calls never start parallel polls.
    /// </summary>
    public void Start_Manually()
    {
        if (coroutine_CheckTargets != null)
            return;

        coroutine_CheckTargets = StartCoroutine(CheckTargets(.3f));
    }

    private System.Collections.IEnumerator CheckTargets(float time)
    {
        bool allTargetsDead = false;

        while (!allTargetsDead)
        {
            yield return new WaitForSecondsRealtime(time);

            allTargetsDead = true;

            for (int i = 0; i < checkList.Count; i++)
            {
                GameObject obj = checkList[i];

                if (obj != null)
                {
                    // A destroyed enemy counts as dead, and a living one ends this pass early.
                    if (obj.GetComponent<Enemy>().Get_Alive())
                    {
                        allTargetsDead = false;
                        break;
                    }
                }
            }

            if (checkList_BreakableObj.Count > 0)
            {
                // Null and no-longer-breakable entries are pruned on each pass, and any breakable
                // one left keeps the trigger waiting.
                checkList_BreakableObj.RemoveAll(x => x == null);
                checkList_BreakableObj.RemoveAll(x => !x.breakable);

                if (checkList_BreakableObj.Count > 0)
                    allTargetsDead = false;
            }

            if (allTargetsDead)
            {
                // Both waits use real time, so polling and the delay continue while timeScale is
                // 0.
                yield return new WaitForSecondsRealtime(delay);

                Trigger();
            }
        }

        coroutine_CheckTargets = null;
    }

    private void CheckTargets_Stop()
    {
        if (coroutine_CheckTargets == null)
            return;

        StopCoroutine(coroutine_CheckTargets);
        coroutine_CheckTargets = null;
    }

    public void Trigger_OnStart()
    {
        triggeredOnStart = true;

        Trigger_Manually();
    }

    public void Trigger_Manually()
    {
        CheckTargets_Stop();

        // Setting onlyStartManually keeps Start from polling if this runs before Start does.
        onlyStartManually = true;
        Trigger();
    }

    public void Trigger()
    {
        SetInitials_Ref();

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

        sceneController.TriggerByDead_RemoveTrigger(this);
    }
}
