/*
 * Runs a boss's electric-barrier phase as a loop. While hanging, the boss is invincible and has no
 * gravity or colliders. Crush platforms keep repeating, electrified objects are switched off and
 * spawn zones produce enemies. Moving-object groups are then shown one at a time, and after a
 * growing number of them the portal trampolines and breakableObj_OnHang appear.
 * Stop_ElectricBarrierHang drops the boss, tired, and stops spawning. After backToHangTime, a
 * coroutine hangs it again and restarts the groups unless its health is 1 or lower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossFunctions_Artist : MonoBehaviour, IBossFunctions
{
    #region Variables
    [Header("Electric Barrier")]
    [SerializeField] bool electricBarrierPhase;
    [SerializeField] List<ElectrifiedObj> listElectrifiedObjs;
    [SerializeField][Range(0, 10f)] float backToHangTime;
    [SerializeField] List<MovingObjects_Parent> list_movingObjsParent;
    [SerializeField] List<PortalTrampoline> list_portalTrampolines;
    [SerializeField] BreakableObj breakableObj_OnHang;
    [Tooltip("Fall after barrier count limit reached.")]
    [SerializeField][Range(0, 10)] int movedBarrierCount_Limit;
    /// <summary>
    /// Groups to show before the trampolines appear in the current cycle; starts at 1, grows by one
    /// per cycle up to movedBarrierCount_Limit and is never reset.
    /// </summary>
    int movedBarrierCount_LimitCur = 1;
    Coroutine coroutine_Start_ElectricBarrierHang;
    ElectrifiedObj activeElectricBarrier;

    [Header("Enemy")]
    [SerializeField] List<EnemySpawnZone> listEnemySpawnZone;
    [SerializeField] Vector2 enemySpawn_TimeRate;
    [SerializeField] Killzone killzoneToKillEnemies;

    [Header("Crush")]
    [SerializeField] List<CrushPlatform> listCrushObjs;

    [Header("Component")]
    public Animator animHolder;

    // Local
    bool hanging;
    int movedBarrierCount_Cur;

    // Component
    Enemy eScript;
    #endregion

    private void Awake()
    {
        eScript = GetComponent<Enemy>();
    }
    public void Start()
    {
        if (electricBarrierPhase)
        {
            Start_ElectricBarrierHang();
        }
    }
    public void NewPhase(int phase)
    {
        
    }
    #region On Electric Barrier Hang
    /// <summary>
    /// The total delay after Stop_ElectricBarrierHang is backToHangTime: with 4, the ceiling pose
    /// is cleared after 1.5 seconds and the boss hangs again 2.5 seconds later.
    /// </summary>
    private IEnumerator Coroutine_Start_ElectricBarrierHang()
    {
        yield return new WaitForSeconds(1.5f);
        eScript.anim.ResetTrigger("hit");
        eScript.anim.SetBool("ceiling", false);
        yield return new WaitForSeconds(backToHangTime - 1.5f);
        // At 1 health or less the boss stays on the ground and this hang-and-move cycle ends.
        if (eScript.health <= 1)
            yield break;
        Start_ElectricBarrierHang();
        Start_MovingObjs();
        coroutine_Start_ElectricBarrierHang = null;
    }
    public void Start_ElectricBarrierHang()
    {
        electricBarrierPhase = true;
        hanging = true;
        eScript.invincible = true;
        eScript.controlEnabled = false;
        // Gravity is zeroed and both colliders are disabled so the ceiling pose holds;
        // Stop_ElectricBarrierHang restores gravity from gravityScaleOnBeginning.
        eScript.rBody.gravityScale = 0;
        eScript.col.enabled = false;
        eScript.triggerObjCol.enabled = false;
        foreach (var item in listCrushObjs)
        {
            // workOnlyOnce false keeps the crush platforms repeating while the boss hangs;
            // Stop_ElectricBarrierHang sets it back to true.
            item.workOnlyOnce = false;
            item.StartMovement();
        }
        foreach(var item in listElectrifiedObjs)
        {
            item.ElectricOff();
            item.Coroutine_TimedElectric_Stop();
        }
        eScript.anim.SetBool("tired", false);
        eScript.anim.SetBool("ceiling", true);
        eScript.SharpStop_NoCondition();
        eScript.SharpStopY_NoCondition();
        eScript.anim.transform.localScale = new Vector3(1, -1, 1);
        eScript.anim.SetTrigger("hole_in");

        // Active all enemies
        foreach (var item in listEnemySpawnZone)
        {
            // Each zone gets its own random interval between enemySpawn_TimeRate.x and
            // enemySpawn_TimeRate.y.
            item.Coroutine_CreateEnemy_Start(null, Random.Range(enemySpawn_TimeRate.x, enemySpawn_TimeRate.y));
        }
    }
    public void Stop_ElectricBarrierHang()
    {
        breakableObj_OnHang.gameObject.SetActive(false);
        hanging = false;
        eScript.invincible = false;
        eScript.controlEnabled = true;
        eScript.rBody.gravityScale = eScript.gravityScaleOnBeginning;
        eScript.col.enabled = true;
        eScript.canMove = false;
        eScript.canRoam = false;
        eScript.triggerObjCol.enabled = true;
        animHolder?.ResetTrigger("to_ceiling");
        animHolder?.SetTrigger("fall_from_ceiling");
        eScript.anim.SetTrigger("fall_from_ceiling");
        eScript.anim.SetBool("walk", false);
        eScript.anim.SetBool("tired", true);
        foreach (var item in listCrushObjs)
        {
            item.workOnlyOnce = true;
        }
        eScript.rBody.bodyType = RigidbodyType2D.Dynamic;

        // A pending return-to-ceiling coroutine is stopped first, so repeated stops don't stack
        // several re-hangs.
        if (coroutine_Start_ElectricBarrierHang != null)
            StopCoroutine(coroutine_Start_ElectricBarrierHang);
        coroutine_Start_ElectricBarrierHang = StartCoroutine(Coroutine_Start_ElectricBarrierHang());

        // Disable all enemies
        foreach (var item in listEnemySpawnZone)
        {
            item.Coroutine_CreateEnemy_Stop();
        }
        killzoneToKillEnemies.ActivateAndDisable();
    }
    private bool IsAnyElectricBarrierAvailable()
    {
        foreach (var item in listElectrifiedObjs)
        {
            if (item.active == false)
                return true;
        }
        return false;
    }
    public void MoveToRandomElectricBarrier()
    {
        eScript.SharpStop();
        eScript.anim.SetTrigger("hole_out");
    }
    /// <summary>
    /// Ignored unless the boss hangs, or when a different barrier is stored as active. If any
    /// barrier is still off, hole_in plays; otherwise the boss stops and hole_out plays.
    /// </summary>
    public void Trigger_ElectricBarrierActivation(ElectrifiedObj electrifiedObj)
    {
        if (hanging == false)
            return;

        if (activeElectricBarrier != null && activeElectricBarrier != electrifiedObj)
            return;
        if (IsAnyElectricBarrierAvailable())
        {
            eScript.anim.SetTrigger("hole_in");
        }
        else
        {
            MoveToRandomElectricBarrier();
        }
    }
    #endregion
    #region Moving Object
    public void Start_MovingObjs()
    {
        MovingObjs_MoveEnded(null);
    }
    /// <summary>
    /// A finished group is deactivated and its parent is left out of the draw, so the next pick
    /// comes from another parent; null, as Start_MovingObjs passes, allows any parent. A parent is
    /// drawn first, then one of its groups, so each parent is equally likely whatever its group
    /// count.
    /// </summary>
    public void MovingObjs_MoveEnded(MovingObjects movingObjs)
    {
        List<MovingObjects_Parent> movingObjsParentList_Copy = new List<MovingObjects_Parent>(list_movingObjsParent);
        if (movingObjs != null)
        {
            movingObjs.gameObject.SetActive(false);
            movingObjsParentList_Copy.Remove(movingObjs.transform.parent.GetComponent<MovingObjects_Parent>());
        }
        // Get random element from list
        int randomIndex = Random.Range(0, movingObjsParentList_Copy.Count);
        MovingObjects_Parent selectedMovingObjsParent = movingObjsParentList_Copy[randomIndex];
        randomIndex = Random.Range(0, selectedMovingObjsParent.list_movingObjects.Count);
        MovingObjects selectedMovingObjs = selectedMovingObjsParent.list_movingObjects[randomIndex];
        // Move obj
        StartCoroutine(Coroutine_NextMovingObjs(selectedMovingObjs));
    }
    private IEnumerator Coroutine_NextMovingObjs(MovingObjects movingObjs)
    {
        // With movedBarrierCount_Limit 3, one group is shown; the next call shows the trampolines
        // instead and raises the limit to 2. Later cycles show two groups, then three from then
        // on. This branch shows no group and starts no further one.
        if (movedBarrierCount_Cur >= movedBarrierCount_LimitCur)
        {
            movedBarrierCount_Cur = 0;
            if (movedBarrierCount_LimitCur < movedBarrierCount_Limit)
                movedBarrierCount_LimitCur++;

            PortalTrampolines_SetVisibility(true);
        }
        else
        {
            yield return new WaitForSeconds(1);
            movedBarrierCount_Cur++;
            movingObjs.gameObject.SetActive(true);
            foreach (var item in movingObjs.listMovingObj)
            {
                // Each mover is held, given the group's move count, then released through
                // Wait_Set_WithDelay.
                item.Wait_Set(true);
                item.moveCount = movingObjs.moveCount;
                item.Wait_Set_WithDelay(false);
            }
        }
    }
    public void PortalTrampolines_SetVisibility(bool state)
    {
        foreach (var item in list_portalTrampolines)
        {
            // Showing activates each trampoline directly, while hiding goes through Disable. Only
            // showing touches breakableObj_OnHang, which is re-armed with ActivateAgain;
            // Stop_ElectricBarrierHang hides it again.
            if (state)
                item.gameObject.SetActive(state);
            else
                item.Disable();
        }
        
        if(state)
        {
            breakableObj_OnHang.gameObject.SetActive(true);
            breakableObj_OnHang.ActivateAgain();
        }
    }
    #endregion
}
