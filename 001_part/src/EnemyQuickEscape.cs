/*
 * Makes an enemy break away after taking repeated hits. IncreaseHitCount adds one per call and
 * starts Coroutine_Escape once the count reaches hitCount_Limit, while Coroutine_HitCountDecrease
 * drains the count by one every hitCount_DecreaseTimeRate seconds. The escape waits until the
 * enemy is idle and able to move, triggers the quick_escape animation and cinematic attack, and
 * locks movement and attacks. escapeStarted stays true for the first 0.1 seconds. EscapeCancel
 * stops a pending or running escape and resets the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EnemyQuickEscape : MonoBehaviour
{
    public bool active;

    /// <summary>
    /// With a limit of 0, the first hit already meets it and starts an escape.
    /// </summary>
    [SerializeField][Range(0,20)] private int hitCount_Limit;
    [SerializeField][Range(0,5f)] private float hitCount_DecreaseTimeRate;

    [SerializeField][Range(0,10)] private float cooldown;

    [Tooltip("Left and right pos targets.")]
    [SerializeField] private Vector2 posTargets;

    [HideInInspector] public bool escapeStarted;

    private int hitCount_Cur;

    private Enemy enemy;
    private Coroutine coroutine_Escape;

    private void OnEnable()
    {
        SetInitials();

        // Coroutines stopped by a previous disable leave a stale handle behind.
        coroutine_Escape = null;

        if(active == true)
        {
            StartCoroutine(Coroutine_HitCountDecrease());
        }
    }

    private void SetInitials()
    {
        if(enemy != null)
        {
            return;
        }

        enemy = GetComponent<Enemy>();
    }
    private IEnumerator Coroutine_HitCountDecrease()
    {
        while(true)
        {
            yield return new WaitForSeconds(hitCount_DecreaseTimeRate);

            // The count never drops below zero.
            if(hitCount_Cur > 0)
            {
                hitCount_Cur--;
            }
        }
    }
    private IEnumerator Coroutine_Escape()
    {
        // waiting for any possible action to stop
        yield return new WaitUntil(() => enemy.attackController.attackActive == false && enemy.dodgeMove == false && enemy.attackController.IsAnyAttackActiveWithoutBeingHit() == false && enemy.Get_AwarenessMovementActive() == false && enemy.canMove == true && enemy.stunActive == false && enemy.attackController.coroutine_attack == null && enemy.attackController.coroutine_attackRecover == null);

        // starting escape
        hitCount_Cur = 0;
        escapeStarted = true;

        enemy.anim.SetTrigger("quick_escape");

        enemy.attackController.Melee_CinematicAttack("quick_escape");

        // lock for a while. it is for enabling jump with quick escape, if dont jumps you can connect with player
        enemy.SetCanMove(false);
        enemy.attackController.ChangeCanAttack(false);

        yield return new WaitForSeconds(.1f);

        // escapeStarted is public, so other code may clear it during the 0.1 seconds; in that case
        // the cooldown is skipped.
        if (escapeStarted == true)
        {
            escapeStarted = false;
            enemy.eyeScript.Set_CanFlip(false);

            // coroutine_Escape stays set through the cooldown, so IncreaseHitCount ignores hits
            // until it ends.
            yield return new WaitForSeconds(cooldown);
            hitCount_Cur = 0;
        }

        coroutine_Escape = null;
    }

    /// <summary>
    /// Uses GetDistance to pick whichever of posTargets.x and posTargets.y is farther from the
    /// enemy's x, then returns GetMiddle of that target and the current x.
    /// </summary>
    public float GetEscapeTargetPos()
    {
        float _distToTarget1 = HelperFunctions.GetDistance(posTargets.x, transform.position.x);
        float _distToTarget2 = HelperFunctions.GetDistance(posTargets.y, transform.position.x);

        if (_distToTarget1 > _distToTarget2)
        {
            return HelperFunctions.GetMiddle(posTargets.x, transform.position.x);
        }
        else
        {
            return HelperFunctions.GetMiddle(transform.position.x, posTargets.y);
        }
    }
    public void IncreaseHitCount()
    {
        if(active == false)
        {
            return;
        }

        // Hits arriving while an escape is pending or running are not counted.
        if (coroutine_Escape != null)
        {
            return;
        }

        hitCount_Cur++;
        if(hitCount_Cur >= hitCount_Limit)
        {
            coroutine_Escape = StartCoroutine(Coroutine_Escape());
        }
    }
    public void EscapeCancel()
    {
        if(coroutine_Escape == null)
        {
            return;
        }

        StopCoroutine(coroutine_Escape);
        coroutine_Escape = null;

        hitCount_Cur = 0;
        escapeStarted = false;
    }
}
