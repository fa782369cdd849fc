/*
 * Lets an enemy react when the player walks into its trigger colliders. After ineligible states
 * and an active cooldown are filtered out, a random roll over cumulative percentage bands picks
 * one configured move, the cooldown starts and a coroutine runs the move. The coroutine aborts if
 * the needed dodge side is restricted. Otherwise it flags itself active, shows an awareness state
 * on the enemy canvas during the optional delay, cancels the enemy's current actions and slides,
 * flipping first when only one dodge direction is allowed. It then waits for the dodge and flip to
 * end and hands any attack to the attack controller. OnEnable, OnDisable and the public Activate,
 * Deactivate and Cancel switch the colliders and stop a running move, while
 * Get_AwarenessMovementActive lets other code poll it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy_PlayerAwarenessMoves : MonoBehaviour
{
    [Header("Move")]
    [SerializeField] List<Enemy_PlayerAwarenessMove> listMoves;

    [Header("Detail")]
    [SerializeField] bool alwaysActive;

    [Header("Parent")]
    [SerializeField] Enemy enemy;




    [System.Serializable]
    public class Enemy_PlayerAwarenessMove
    {
        [Header("Random")]
        [Tooltip("If random var is between 0 (or last indexes limit) and this limit, move will be selected.")]
        [Range(0, 100)] public int randomPercentageLimit;

        [Header("Cooldown")]
        [Tooltip("After move played, set cooldown to awareness detection.")]
        [Range(0, 20f)] public float cooldown;

        [Header("Before Start")]
        [Range(0, 2f)] public float waitBeforeStart;

        [Header("Movement")]
        public Enemy_PlayerAwareness_MovementPos movementType;
        [Tooltip("If false, enemy will be using teleport.")]
        public bool useDodge;
        [Tooltip("E.g., hitman does not have a back dodge anim. Enemy will flip before dodge.")]
        public bool dodgeOnlyForward;
        [Tooltip("E.g., gunner does not have a forward dodge anim. Enemy will flip before dodge.")]
        public bool dodgeOnlyBack;

        [Header("Attack")]
        public string attackID;
        [Range(-0.01f, 2f)] public float customAttackPreparationTime;

        [Header("Collider")]
        public BoxCollider2D customBColl;
    }
    /// <summary>
    /// NoMovement skips the dodge check and the slide and only turns toward the player before an
    /// attack; the other two pick a slide direction from the side the player stands on.
    /// </summary>
    public enum Enemy_PlayerAwareness_MovementPos
    {
        NoMovement, ToPlayersBack, AwayFromPlayer,
    }




    /// <summary>
    /// Set while a cooldown coroutine runs; OnTriggerEnter2D ignores the player until it clears.
    /// </summary>
    bool onCooldown;
    /// <summary>
    /// True from the moment a move passes its dodge check until its dodge and flip have finished,
    /// or until Deactivate or Cancel.
    /// </summary>
    bool awarenessMovementActive;

    /// <summary>
    /// True when the object has more than one BoxCollider2D; this turns on per-collider move
    /// filtering and toggling of every collider.
    /// </summary>
    bool multipleColls;

    Coroutine coroutine_Awareness_ActivateMove;
    Coroutine coroutine_Cooldown;
    BoxCollider2D bColl;
    BoxCollider2D[] bColls;




    void Awake()
    {
        SetInitials();
    }
    /// <summary>
    /// Caches the colliders on first call; the null guard lets Activate and Deactivate call it
    /// before Awake has run while the lookup happens once. bColls also contains bColl.
    /// </summary>
    void SetInitials()
    {
        if (bColl != null)
            return;

        bColl = GetComponent<BoxCollider2D>();
        bColls = GetComponents<BoxCollider2D>();
        if (bColls.Length > 1)
            multipleColls = true;
    }
    void OnEnable()
    {
        Activate();
    }
    void OnDisable()
    {
        Deactivate();
        // Deactivate stops the move but not the cooldown; stopping it here clears onCooldown, so
        // the enemy can react as soon as it is enabled again.
        Coroutine_Cooldown_Stop();
    }
    public void Activate()
    {
        SetInitials();

        // bColl is switched even with a single collider; with several, the loop covers bColl too
        // because bColls contains it.
        bColl.enabled = true;
        if (multipleColls)
        {
            for (int i = 0; i < bColls.Length; i++)
            {
                bColls[i].enabled = true;
            }
        }
    }
    public void Deactivate()
    {
        SetInitials();

        bColl.enabled = false;
        if (multipleColls)
        {
            for (int i = 0; i < bColls.Length; i++)
            {
                bColls[i].enabled = false;
            }
        }

        awarenessMovementActive = false;
        Coroutine_Awareness_ActivateMove_Stop();
    }

    /// <summary>
    /// Unlike Deactivate, this leaves the colliders enabled and the cooldown running, so the enemy
    /// cannot react again until the cooldown expires.
    /// </summary>
    public void Cancel()
    {
        awarenessMovementActive = false;
        Coroutine_Awareness_ActivateMove_Stop();

        enemy.eCanvas.Awareness_Cancel();
    }

    public bool Get_AwarenessMovementActive()
    {
        return awarenessMovementActive;
    }




    void Awareness_Triggered(List<Enemy_PlayerAwarenessMove> listCustomMoves)
    {
        Enemy_PlayerAwarenessMove move = null;
        // Int Random.Range excludes its max, so the roll is 0 to 100. With limits 30, 70, 100, a
        // roll of 45 fails 0<45<=30, raises the lower bound to 30, then matches 30<45<=70 and
        // picks the second move. A roll of 0, or one above the last limit, matches no band, so
        // nothing happens and no cooldown starts.
        int rndPercent = UnityEngine.Random.Range(0, 101);
        int _tempRandomPercentageLimit = 0;
        foreach (Enemy_PlayerAwarenessMove _move in listCustomMoves)
        {
            if (_tempRandomPercentageLimit < rndPercent && rndPercent <= _move.randomPercentageLimit)
            {
                move = _move;
                break;
            }

            _tempRandomPercentageLimit = _move.randomPercentageLimit;
        }

        if (move == null)
            return;

        Awareness_ActivateMove(move);
    }
    void Awareness_ActivateMove(Enemy_PlayerAwarenessMove moveDetails)
    {
        // The cooldown starts at selection, so it also runs when the coroutine later aborts on a
        // restricted dodge side.
        Coroutine_Cooldown_Start(moveDetails.cooldown);
        // Only one move runs at a time; a new selection replaces the previous coroutine.
        Coroutine_Awareness_ActivateMove_Stop();
        coroutine_Awareness_ActivateMove = StartCoroutine(Coroutine_Awareness_ActivateMove(moveDetails));
    }
    IEnumerator Coroutine_Awareness_ActivateMove(Enemy_PlayerAwarenessMove moveDetails)
    {
        // C# forbids yield return inside a try that has a catch, so the work is split into try
        // blocks separated by unprotected yields; step records which block threw for the log.
        int step = 0;
        try
        {
            // This check runs before anything visible happens. With AwayFromPlayer and the player
            // behind, the slide goes toward the enemy's current front, so the front check applies;
            // otherwise the back one. ToPlayersBack mirrors this. A restricted side ends the move
            // silently.
            if (moveDetails.movementType == Enemy_PlayerAwareness_MovementPos.AwayFromPlayer)
            {
                // If player behind
                if ((enemy.player.transform.position.x < enemy.transform.position.x && enemy.IsFacingRight())
                    || (enemy.player.transform.position.x > enemy.transform.position.x && !enemy.IsFacingRight()))
                {
                    if (enemy.dodgeCheckFront.IsDodgeRestricted())
                    {
                        coroutine_Awareness_ActivateMove = null;
                        yield break;
                    }
                }
                else
                {
                    if (enemy.dodgeCheckBack.IsDodgeRestricted())
                    {
                        coroutine_Awareness_ActivateMove = null;
                        yield break;
                    }
                }
            }
            else if (moveDetails.movementType == Enemy_PlayerAwareness_MovementPos.ToPlayersBack)
            {
                // If player behind
                if ((enemy.player.transform.position.x < enemy.transform.position.x && enemy.IsFacingRight())
                    || (enemy.player.transform.position.x > enemy.transform.position.x && !enemy.IsFacingRight()))
                {
                    if (enemy.dodgeCheckBack.IsDodgeRestricted())
                    {
                        coroutine_Awareness_ActivateMove = null;
                        yield break;
                    }
                }
                else
                {
                    if (enemy.dodgeCheckFront.IsDodgeRestricted())
                    {
                        coroutine_Awareness_ActivateMove = null;
                        yield break;
                    }
                }
            }
        }
        catch (System.Exception er)
        {
            Debug.LogError("Coroutine_Awareness_ActivateMove - Step: " + step + " - " + er.Message);
            coroutine_Awareness_ActivateMove = null;
            yield break;
        }

        // From here Get_AwarenessMovementActive reports true, and the canvas shows the awareness
        // state for the length of waitBeforeStart.
        awarenessMovementActive = true;
        enemy.eCanvas.Awareness_SetState(true);

        step = 1;
        // A wait of zero skips the yield entirely, so the canvas state is switched on and off
        // within the same frame.
        if (moveDetails.waitBeforeStart > 0f)
            yield return new WaitForSeconds(moveDetails.waitBeforeStart);

        enemy.eCanvas.Awareness_SetState(false);

        // The slide below starts one frame after the enemy's current actions are cancelled.
        enemy.CancelActions();

        step = 2;
        yield return null;
        try
        {
            // The player's side is read again after the wait, so it can differ from the pre-check
            // if the player crossed over meanwhile. When the needed direction has no animation
            // (dodgeOnlyBack or dodgeOnlyForward), the enemy flips and slides the opposite way,
            // which moves it in the same world direction.
            if (moveDetails.movementType == Enemy_PlayerAwareness_MovementPos.AwayFromPlayer)
            {
                // If player behind
                if ((enemy.player.transform.position.x < enemy.transform.position.x && enemy.IsFacingRight())
                    || (enemy.player.transform.position.x > enemy.transform.position.x && !enemy.IsFacingRight()))
                {
                    if (moveDetails.dodgeOnlyBack)
                    {
                        enemy.InstantFlip();
                        enemy.Slide_Back();
                    }
                    else
                        enemy.Slide_Forward();
                }
                else
                {
                    if (moveDetails.dodgeOnlyForward)
                    {
                        enemy.InstantFlip();
                        enemy.Slide_Forward();
                    }
                    else
                        enemy.Slide_Back();
                }
            }
            else if (moveDetails.movementType == Enemy_PlayerAwareness_MovementPos.ToPlayersBack)
            {
                // If player behind
                if ((enemy.player.transform.position.x < enemy.transform.position.x && enemy.IsFacingRight())
                    || (enemy.player.transform.position.x > enemy.transform.position.x && !enemy.IsFacingRight()))
                {
                    if (moveDetails.dodgeOnlyForward)
                    {
                        enemy.InstantFlip();
                        enemy.Slide_Forward();
                    }
                    else
                        enemy.Slide_Back();
                }
                else
                {
                    if (moveDetails.dodgeOnlyBack)
                    {
                        enemy.InstantFlip();
                        enemy.Slide_Back();
                    }
                    else
                        enemy.Slide_Forward();
                }
            }
        }
        catch (System.Exception er)
        {
            Debug.LogError("Coroutine_Awareness_ActivateMove - Step: " + step + " - " + er.Message);
            coroutine_Awareness_ActivateMove = null;
            yield break;
        }

        step = 3;
        // Both waits pass at once when no dodge or flip is under way, as with NoMovement; the move
        // counts as active until the enemy has finished moving.
        yield return new WaitUntil(() => enemy.dodgeMove == false);
        yield return new WaitUntil(() => enemy.flipping == false);
        awarenessMovementActive = false;
        try
        {
            // An empty attackID makes the move a pure reposition; NoMovement moves have not been
            // turned by a slide, so they face the player first.
            if (!string.IsNullOrEmpty(moveDetails.attackID))
            {
                if (moveDetails.movementType == Enemy_PlayerAwareness_MovementPos.NoMovement)
                    enemy.LookAtPlayer();

                enemy.attackController.ResetComboCooldown();
                enemy.attackController.StopCoroutines();
                enemy.attackController.DetermineAttackMove(moveDetails.attackID, moveDetails.customAttackPreparationTime);
            }

            step = 4;
        }
        catch (System.Exception er)
        {
            Debug.LogError("Coroutine_Awareness_ActivateMove - Step: " + step + " - " + er.Message);
        }
        // Cleared on every exit path, including the early aborts, so
        // Coroutine_Awareness_ActivateMove_Stop never targets a finished coroutine.
        coroutine_Awareness_ActivateMove = null;
    }
    void Coroutine_Awareness_ActivateMove_Stop()
    {
        if (coroutine_Awareness_ActivateMove == null)
            return;

        StopCoroutine(coroutine_Awareness_ActivateMove);
        coroutine_Awareness_ActivateMove = null;
    }




    void Coroutine_Cooldown_Start(float time)
    {
        // Stop resets onCooldown when it ends an old countdown, but the new coroutine sets it
        // again synchronously on its first run, so the flag is true on return.
        onCooldown = true;
        Coroutine_Cooldown_Stop();
        coroutine_Cooldown = StartCoroutine(Coroutine_Cooldown(time));
    }
    IEnumerator Coroutine_Cooldown(float time)
    {
        onCooldown = true;
        yield return new WaitForSeconds(time);
        onCooldown = false;
        coroutine_Cooldown = null;
    }
    void Coroutine_Cooldown_Stop()
    {
        if (coroutine_Cooldown == null)
            return;

        StopCoroutine(coroutine_Cooldown);
        coroutine_Cooldown = null;

        onCooldown = false;
    }



    void OnTriggerEnter2D(Collider2D _coll)
    {
        // Only the player-tagged object on the player layer counts, and a disguised player is
        // ignored unless the enemy's eye currently sees them.
        if (_coll.gameObject.layer != (int)LayerList.playerLayer)
            return;

        if (!_coll.gameObject.CompareTag("Player"))
            return;

        if (enemy.pScript.pAnim.disguised && !enemy.eyeScript.seingPlayer)
            return;

        // Return, if enemy is dead
        if (!enemy.Get_Alive() || !enemy.controlEnabled || enemy.stunActive || enemy.inMerge || enemy.attackController.jumpAttackActive)
            return;

        if (onCooldown)
            return;

        // With several colliders, only moves whose customBColl touches the entering collider
        // compete, in listMoves order, and the bands restart from 0 over that subset. If only a
        // move with limit 70 qualifies, it takes rolls 1 to 70 and higher rolls do nothing.
        if (multipleColls)
        {
            List<Enemy_PlayerAwarenessMove> listCustomMoves = new List<Enemy_PlayerAwarenessMove>();
            foreach (Enemy_PlayerAwarenessMove move in listMoves)
            {
                if (move.customBColl == null)
                    continue;

                if (_coll.IsTouching(move.customBColl))
                    listCustomMoves.Add(move);
            }

            if (listCustomMoves.Count > 0)
                Awareness_Triggered(listCustomMoves);
        }
        else
        {
            // With a single collider every move competes and customBColl is ignored.
            Awareness_Triggered(listMoves);
        }
    }
}
