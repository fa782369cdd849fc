/*
 * Manages a scene's ordered CheckpointTrigger list and the single CheckpointDynamicData snapshot
 * built from it. When a trigger finishes, it calls UpdatePlayerData to copy player, coin, emotion
 * and camera state, then CheckpointTriggerReached, which hands activation to the next trigger and
 * commits broken objects and blood spills buffered since the last checkpoint. Loading runs the
 * other way: SetCheckpointDataToScene replays each passed trigger, breaks the saved objects,
 * respawns the saved blood and rebuilds the snapshot.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckpointController : MonoBehaviour
{
    [SerializeField] GameObject prefab_CheckpointTrigger;

    // Player
    [Header("Player Checkpoint Data")]
    CheckpointDynamicData dynamicData = new CheckpointDynamicData();

    // Scene Objects
    [Header("Controller")]
    [SerializeField] List<CheckpointTrigger> listCpTrigger;

    [HideInInspector] public SceneController sceneController;

    [Header("Breakable Obj")]
    List<string> listBrokenObj_WaitingSave = new List<string>();
    List<BloodSpill_DetailSave> listBlood_WaitingSave = new List<BloodSpill_DetailSave>();

    private void Awake() {
        SetInitials();
    }

    private void SetInitials()
    {
        // A non-null sceneController doubles as the initialized flag, so the trigger-disabling
        // loop runs once; if sceneController is assigned from outside before Awake, that loop is
        // skipped.
        if (sceneController != null)
            return;

        GameObject mainCameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCameraParent.GetComponent<SceneController>();

        // Auto-Arrange checkpoint trigger objs
        for (int i = 0; i < listCpTrigger.Count; i++)
        {
            // Every in-order trigger except the one at index 0 starts disabled, so they are
            // reached one after another; unordered triggers keep their state.
            if (i != 0 && listCpTrigger[i].inOrder)
                listCpTrigger[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns null until some trigger has become active, so callers can tell whether any
    /// checkpoint was reached.
    /// </summary>
    public CheckpointDynamicData GetDynamicData()
    {
        foreach(CheckpointTrigger cp in listCpTrigger)
        {
            if (cp.checkpointActive)
                return dynamicData;
        }

        return null;
    }

    public void UpdatePlayerData(int cpTriggerIndex)
    {
        UpdatePlayerData(listCpTrigger[cpTriggerIndex]);
    }

    public void UpdatePlayerData(CheckpointTrigger checkpointTrigger)
    {
        SetInitials();

        // Stays -1 when the trigger is not in the list, and that value becomes curCheckpointIndex.
        int index = -1;
        for (int i = 0; i < listCpTrigger.Count; i++)
        {
            if (listCpTrigger[i] == checkpointTrigger)
            {
                index = i;
                break;
            }
        }

        dynamicData.Update(sceneController.pScript, sceneController.coinController.Coin_Get(), sceneController.coinController.EmotionNegative_Get(), sceneController.coinController.EmotionPositive_Get(), sceneController.cam, index);
        // Unordered triggers are also remembered by index so a load can replay them even when they
        // lie past the current index.
        if (!checkpointTrigger.inOrder)
            dynamicData.UnorderedCheckpointIndex_Add(index);
    }

    public void BreakakleObj_Break(BreakableObj obj)
    {
        // Keyed by the main parent's name: a repeat break is ignored, and on load every breakable
        // sharing that parent name is broken.
        if (listBrokenObj_WaitingSave.Contains(obj.mainParent.name))
            return;

        listBrokenObj_WaitingSave.Add(obj.mainParent.name);
    }

    public void BreakakleObj_SaveWaitingList()
    {
        if (listBrokenObj_WaitingSave.Count <= 0)
            return;

        dynamicData.Update_BrokenObj(listBrokenObj_WaitingSave);
        listBrokenObj_WaitingSave.Clear();
    }

    public void BloodSpill_Add(BloodSpill_DetailSave blood)
    {
        listBlood_WaitingSave.Add(blood);
    }

    public void BloodSpill_SaveWaitingList()
    {
        if (listBlood_WaitingSave.Count <= 0)
            return;

        dynamicData.Update_Blood(listBlood_WaitingSave);
        listBlood_WaitingSave.Clear();
    }

    public void ReplaceEnemy(Enemy enemyToRemove, Enemy enemyToAdd)
    {
        foreach(CheckpointTrigger checkpoint in listCpTrigger)
        {
            checkpoint.ReplaceEnemy(enemyToRemove, enemyToAdd);
        }
    }

    public void CheckpointTriggerReached(CheckpointTrigger checkpoint)
    {
        for (int i = 0; i < listCpTrigger.Count; i++)
        {
            if (listCpTrigger[i] != checkpoint)
                continue;

            // The last trigger in the list stays active after being reached, since there is no
            // next one to hand over to.
            if (listCpTrigger.Count > (i + 1))
            {
                listCpTrigger[i].gameObject.SetActive(false);
                listCpTrigger[i + 1].gameObject.SetActive(true);
            }
        }

        // Committing buffered breaks and blood here means anything broken after the latest
        // checkpoint is absent from dynamicData until the next one is reached.
        BreakakleObj_SaveWaitingList();
        BloodSpill_SaveWaitingList();
        Debug.Log("Checkpoint Triggered!");
    }

    public void SetCheckpointDataToScene(CheckpointDynamicData _dynamicData)
    {
        int curCheckpointIndex = _dynamicData.curCheckpointIndex;
        SetInitials();

        // Example with four in-order triggers and curCheckpointIndex 1: triggers 0 and 1 are
        // replayed and disabled, trigger 2 is enabled and the loop stops there. An unordered
        // trigger past the index is enabled and the loop goes on; if its index was recorded it is
        // then replayed and disabled again.
        for (int i = 0; i < listCpTrigger.Count; i++)
        {
            if (i > curCheckpointIndex)
            {
                listCpTrigger[i].gameObject.SetActive(true);

                if (listCpTrigger[i].inOrder)
                    break;
            }

            if (listCpTrigger[i].inOrder || _dynamicData.listUnorderCheckpointIndexes.Contains(i))
            {
                listCpTrigger[i].SetDatasToScene(sceneController.pScript);
                listCpTrigger[i].gameObject.SetActive(false);

                // A negative x scale on the current trigger turns the player to face left on
                // respawn.
                if (i == curCheckpointIndex && listCpTrigger[i].transform.localScale.x < 0)
                    sceneController.pScript.cController.TurnLeftt();
            }
        }

        // Load Broken Objs
        foreach (string brokenObjParentName in _dynamicData.listBrokenObj)
        {
            foreach(BreakableObj breakableObj in sceneController.listBreakableObjsInScene)
            {
                if (breakableObj == null || breakableObj.mainParent.name != brokenObjParentName)
                    continue;

                breakableObj.BreakTheObj_SceneStart();
            }
        }

        // Load Blood
        foreach (BloodSpill_DetailSave bloodSpill_DetailSave in _dynamicData.listBlood)
        {
            sceneController.bloodEffectController.CreateBloodSpill_Custom(bloodSpill_DetailSave);
        }

        // Re-snapshots the restored scene into this controller's own data, then carries the loaded
        // lists and reached unordered checkpoints over. The lists are copied so that clearing the
        // waiting lists does not empty _dynamicData's lists.
        UpdatePlayerData(curCheckpointIndex);
        foreach (int unorderedIndex in _dynamicData.listUnorderCheckpointIndexes)
            dynamicData.UnorderedCheckpointIndex_Add(unorderedIndex);
        listBrokenObj_WaitingSave = new List<string>(_dynamicData.listBrokenObj);
        BreakakleObj_SaveWaitingList();

        listBlood_WaitingSave = new List<BloodSpill_DetailSave>(_dynamicData.listBlood);
        BloodSpill_SaveWaitingList();

        // Flags on SceneController that this scene was restored from a checkpoint.
        sceneController.loadedFromCheckpoint = true;
    }
}
