/*
 * Scripted player moves for cinematics: walk or run to an x position, or fall until grounded. The
 * player is found by tag on first use, and each entry point does nothing if none exists. After a
 * move the player faces the optional target, the end events fire and, unless dontFinishScript is
 * set, this object deactivates itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class CinematicFunctions : MonoBehaviour
{
    [Header("Target")]
    [SerializeField] Transform targetForPlayerToLookAt;
    [SerializeField] bool onlyLook;

    [Header("Detail")]
    [SerializeField] bool dontFinishScript;

    [Header("Event")]
    [SerializeField] UnityEvent OnEnd_TriggerFunctions;

    private GameObject player;
    private Player pScript;

    private void Awake()
    {
        SetInitials();
    }

    private void SetInitials()
    {
        if (pScript != null)
            return;

        player = GameObject.FindGameObjectWithTag("Player");

        if (player == null)
            return;

        pScript = player.GetComponent<Player>();
    }

    public void PlayerWalkToPos(float posX)
    {
        SetInitials();
        if (pScript == null)
            return;

        pScript.CinematicMovementState(true);
        StartCoroutine(Coroutine_PlayerMove(posX, false));
    }

    public void PlayerRunToPos(float posX)
    {
        SetInitials();
        if (pScript == null)
            return;

        pScript.CinematicMovementState(true);
        StartCoroutine(Coroutine_PlayerMove(posX, true));
    }

    public void PlayerRunToPos(Transform target)
    {
        SetInitials();
        if (pScript == null)
            return;

        pScript.CinematicMovementState(true);
        StartCoroutine(Coroutine_PlayerMove(target.position.x, true));
    }

    public void PlayerFall()
    {
        SetInitials();
        if (pScript == null)
            return;

        pScript.MoveState_Set(PlayerMoveState.Fall);
        StartCoroutine(Coroutine_PlayerFall());
    }

    IEnumerator Coroutine_PlayerMove(float posX, bool run)
    {
        // With onlyLook set the walk is skipped, yet cinematic movement is still released and the
        // look and end events still run.
        if (!onlyLook)
        {
            float moveSpeed = pScript.walkSpeed;
            if (run)
                moveSpeed = pScript.runSpeed;
            else
                moveSpeed = pScript.walkSpeed;

            if (pScript.transform.position.x > posX)
                moveSpeed *= -1;

            // Stops within 0.25 units of posX. Example: from x 5 toward 2 at walkSpeed 3 with a
            // 0.02 s fixed step, each step moves 0.06 units left until x is at most 2.25.
            while (pScript.transform.position.x < (posX - 0.25f) || pScript.transform.position.x > (posX + 0.25f))
            {
                // Run or Walk is chosen by comparing the speed's size with runSpeed, so equal walk
                // and run speeds always show Run.
                if (moveSpeed == pScript.runSpeed || moveSpeed == -pScript.runSpeed)
                    pScript.MoveState_Set(PlayerMoveState.Run);
                else
                    pScript.MoveState_Set(PlayerMoveState.Walk);

                // Walk
                pScript.cController.Move(moveSpeed * Time.fixedDeltaTime, false, false, false);
                yield return new WaitForFixedUpdate();
            }

            // Stop movement setting
            pScript.anim.SetBool("run", false);
            pScript.anim.SetBool("walk", false);
        }

        pScript.CinematicMovementState(false);

        // Look the target
        if (targetForPlayerToLookAt != null)
        {
            // A short pause after releasing cinematic movement before the facing check.
            yield return new WaitForSeconds(0.05f);
            // Flips only when the target lies on the side the player is not facing.
            if ((pScript.transform.position.x > targetForPlayerToLookAt.position.x && pScript.cController.IsFacingRight())
                || (pScript.transform.position.x < targetForPlayerToLookAt.position.x && !pScript.cController.IsFacingRight()))
            {
                pScript.cController.FlipStart_WithStackCancel();
            }
        }

        FinishScript();
    }

    IEnumerator Coroutine_PlayerFall()
    {
        // Falling does not call FinishScript, so end events do not fire and the object stays
        // active.
        yield return new WaitUntil(() => pScript.cController.m_Grounded);
        pScript.MoveState_Set(PlayerMoveState.NoMovement);
    }

    private void FinishScript()
    {
        OnEnd_TriggerFunctions.Invoke();
        if (dontFinishScript)
            return;

        gameObject.SetActive(false);
    }
}
