/*
 * Defines a checkpoint zone and the snapshot it produces. When the Player enters the trigger's
 * collider or TriggerManually is called, the collider is disabled and Update_Slow polls every half
 * second until no blocking NPC and no living required enemy remains, then marks the checkpoint
 * active and has the parent CheckpointController save and advance. CheckpointDynamicData is the
 * serializable record the controller fills and hands back on load, where SetDatasToScene
 * re-applies this checkpoint's outcome: enemies killed, keycards given, triggers and cinematics
 * finished, objects toggled and the player placed at playerPos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class CheckpointDynamicData
{
    [Header("Player")]
    public PickupTypes rangedWeaponType;
    public int rangedWeaponAmmo;
    public bool playerDisguised;

    public int coins;
    public int emotionNegative;
    public int emotionPositive;

    [Header("Cam")]
    public Vector3 camPos;

    /// <summary>
    /// -1 marks a bar value that has not been captured yet; Update overwrites all three.
    /// </summary>
    public float barValue_AnomalyPower_Gravity = -1;
    public float barValue_AnomalyPower_Wrestler = -1;
    public float barValue_AnomalyPower_Coin = -1;

    [Header("Scene")]
    public List<string> listBrokenObj = new List<string>();

    public List<BloodSpill_DetailSave> listBlood = new List<BloodSpill_DetailSave>();

    public int curCheckpointIndex = -1;
    public List<int> listUnorderCheckpointIndexes = new List<int>();

    public CheckpointDynamicData()
    {
        curCheckpointIndex = -1;
        listBrokenObj = new List<string>();
    }

    /// <summary>
    /// Overwrites the player, camera and index fields but leaves the broken-object, blood and
    /// unordered-index lists intact, so those accumulate across checkpoints.
    /// </summary>
    public void Update(Player player, int coins, int emotionNegative, int emotionPositive, Camera cam, int curCheckpointIndex)
    {
        rangedWeaponType = player.rangedWeapon_Main.weaponType;
        rangedWeaponAmmo = player.rangedWeapon_Main.ammo;
        playerDisguised = player.pAnim.disguised;

        barValue_AnomalyPower_Gravity = player.shieldAttackController.GetBarValue_ForSaveData(SaveData_Equipment_Key.AnomalyPower_Gravity);
        barValue_AnomalyPower_Wrestler = player.shieldAttackController.GetBarValue_ForSaveData(SaveData_Equipment_Key.AnomalyPower_Wrestler);
        barValue_AnomalyPower_Coin = player.shieldAttackController.GetBarValue_ForSaveData(SaveData_Equipment_Key.AnomalyPower_Coin);

        this.coins = coins;
        this.emotionNegative = emotionNegative;
        this.emotionPositive = emotionPositive;

        camPos = cam.transform.position;
        this.curCheckpointIndex = curCheckpointIndex;
    }

    public void Update_BrokenObj(List<string> listBrokenObj_Unsaved)
    {
        // Appends as given; any duplicate check happens in the controller's buffer beforehand.
        listBrokenObj.AddRange(listBrokenObj_Unsaved);
    }

    public void Update_Blood(List<BloodSpill_DetailSave> listBlood_Unsaved)
    {
        listBlood.AddRange(listBlood_Unsaved);
    }

    public void UnorderedCheckpointIndex_Add(int index)
    {
        // Keeps each unordered checkpoint index at most once.
        if (listUnorderCheckpointIndexes.Contains(index))
            return;

        listUnorderCheckpointIndexes.Add(index);
    }
}

public class CheckpointTrigger : MonoBehaviour
{
    [Header("Details")]
    [Tooltip("Is chekcpoint needs to come after last one?")] public bool inOrder;

    [Header("For Checkpoint")]
    [Tooltip("Enemies for needed to checkpoint.")][SerializeField] List<Enemy> forCp_listEnemies;
    [Tooltip("NPC's that blocks player from chekcpoint.")][SerializeField] List<NPC> forCp_NpcBlocks;

    [Header("- Player")]
    [Header("On Checkpoint")]
    [Tooltip("Player position for checkpoint.")][SerializeField] Transform playerPos;

    [Header("-- Enemy")]
    [Header("- Level")]
    [Tooltip("Additional enemies to kill on checkpoint. Enemies needed to trigger the checkpoint will be destroyed, no need to add them here.")][SerializeField]
    List<Enemy> listEnemies_Additional;

    [Header("-- Keycard")]
    [Tooltip("Give keycards to Player.")][SerializeField] List<KeycardType> listKeycards;

    [Header("-- Trigger")]
    [Tooltip("Trigger on checkpoint start.")][SerializeField] List<TriggerByTag> listTriggerByTag;
    [SerializeField] List<TriggerByDead> listTriggerByDead;
    [Tooltip("Trigger end functions.")][SerializeField] List<CinematicTrigger> listCinematicTrigger;

    [Header("-- Other")]
    [SerializeField] List<GameObject> listEnable;
    [SerializeField] List<GameObject> listDisable;

    [SerializeField] UnityEvent events;

    [HideInInspector] public bool checkpointActive;

    /// <summary>
    /// Cached on first use by SetInitials; coll being non-null marks that lookup as done.
    /// </summary>
    BoxCollider2D coll;
    CheckpointController checkpointController;

    private void SetInitials()
    {
        if (coll != null)
            return;

        // The CheckpointController must sit on this trigger's direct parent.
        checkpointController = transform.parent.GetComponent<CheckpointController>();
        coll = GetComponent<BoxCollider2D>();
    }

    IEnumerator Update_Slow()
    {
        while(true)
        {
            // Polling ends without saving if the player has died; a failed health lookup is only
            // logged and the checks go on.
            try
            {
                if (checkpointController.sceneController.pScript.health <= 0)
                    break;
            }
            catch (System.Exception e)
            {
                Debug.LogError("CheckpointTrigger.Update_Slow() - Check Player Health - " + e.Message);
            }

            // Check if trigger requirements are done
            if (forCp_NpcBlocks.Count > 0)
            {
                // List.Remove drops only the first null, so several destroyed blockers are cleared
                // one per half-second poll.
                forCp_NpcBlocks.Remove(null);

                if (forCp_NpcBlocks.Count > 0)
                {
                    yield return new WaitForSeconds(0.5f);
                    continue;
                }
            }

            // Destroyed enemies and dead ones no longer count toward the requirement.
            forCp_listEnemies.Remove(null);
            forCp_listEnemies.RemoveAll(enemy => { return !enemy.Get_Alive(); });

            if (forCp_listEnemies.Count <= 0)
            {
                // Active is set before the controller snapshots, so GetDynamicData returns data
                // from here on.
                checkpointActive = true;
                checkpointController.UpdatePlayerData(this);
                checkpointController.CheckpointTriggerReached(this);
                break;
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    public Transform Get_PlayerPos()
    {
        return playerPos;
    }

    public void NpcBlock_Remove(NPC npc)
    {
        if (!forCp_NpcBlocks.Contains(npc))
            return;

        forCp_NpcBlocks.Remove(npc);
    }

    public void ReplaceEnemy(Enemy enemyToRemove, Enemy enemyToAdd)
    {
        // Swaps only when the old enemy was a requirement, and never lists the new one twice.
        if (forCp_listEnemies.Contains(enemyToRemove))
        {
            forCp_listEnemies.Remove(enemyToRemove);

            if (!forCp_listEnemies.Contains(enemyToAdd))
                forCp_listEnemies.Add(enemyToAdd);
        }
    }

    public void Enemy_Remove(Enemy enemy)
    {
        if (!forCp_listEnemies.Contains(enemy))
            return;

        forCp_listEnemies.Remove(enemy);
    }

    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (!_coll.gameObject.CompareTag("Player"))
            return;

        SetInitials();

        // already collided or disabled
        if (!coll.enabled)
            return;

        TriggerManually();
    }

    /// <summary>
    /// Use coll for customer will not work. Set conditions for the trigger diff.
    /// </summary>
    public void TriggerManually()
    {
        // An active checkpoint has already been reached or restored, so nothing restarts.
        if (checkpointActive)
            return;

        SetInitials();

        coll.enabled = false;
        StartCoroutine(Update_Slow());
    }

    /// <summary>
    /// Called on load for each checkpoint being replayed; applies this checkpoint's results at once
    /// instead of waiting for its requirements.
    /// </summary>
    public void SetDatasToScene(Player player)
    {
        SetInitials();

        checkpointActive = true;
        coll.enabled = false;

        // Set player
        player.ParentSet_ToNull();

        // Set forCp_listEnemies
        forCp_listEnemies.AddRange(listEnemies_Additional);
        // The additional enemies are appended to the required list, and every enemy in it is
        // killed, hidden and taken out of the portal's enemy list.
        foreach (Enemy enemy in forCp_listEnemies)
        {
            enemy.Set_Alive(false);
            enemy.killed = true;
            enemy.gameObject.SetActive(false);
            checkpointController.sceneController.portalScript.RemoveFromEnemyList(enemy.gameObject);
        }

        // Set keycards
        foreach (KeycardType keycard in listKeycards)
        {
            player.keycardPocket.TakeKeycard(keycard);
        }

        // Set trigger
        foreach (TriggerByTag trigger in listTriggerByTag)
        {
            // Triggers are switched on before their start handlers run.
            if (!trigger.gameObject.activeInHierarchy)
                trigger.gameObject.SetActive(true);

            trigger.TriggerEvents_OnStart();
        }

        foreach (TriggerByDead trigger in listTriggerByDead)
        {
            if (!trigger.gameObject.activeInHierarchy)
                trigger.gameObject.SetActive(true);

            trigger.Trigger_OnStart();
        }

        foreach (CinematicTrigger cinematicTrigger in listCinematicTrigger)
        {
            if (!cinematicTrigger.gameObject.activeInHierarchy)
                cinematicTrigger.gameObject.SetActive(true);

            // Each cinematic is detached from its parent, run to its end state and has its
            // collider disabled.
            cinematicTrigger.transform.SetParent(null);
            cinematicTrigger.EndCinematicActions();
            cinematicTrigger.Coll_Disable();
        }

        // Set other
        foreach (GameObject go in listEnable)
        {
            // Null entries are skipped in both toggle lists.
            if (go == null)
                continue;

            go.SetActive(true);
        }

        foreach (GameObject go in listDisable)
        {
            if (go == null)
                continue;

            go.SetActive(false);
        }

        events?.Invoke();

        // Set Trigger Pos
        player.transform.position = new Vector3(playerPos.position.x, playerPos.position.y, player.transform.position.z);
    }
}
