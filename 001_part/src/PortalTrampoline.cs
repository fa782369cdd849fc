/*
 * PortalTrampoline pulls a dodging player in and launches them toward exitTarget. While the player
 * is in its trigger but not dodging, it only registers itself as the player's
 * portalTrampolineInRange. A dodge inside the trigger calls Portal_GoIn, which hands control to
 * Coroutine_MoveToExit: it waits for the vacuum animation and 0.35 s, snaps the player onto the
 * portal, rotates them toward the target and moves them every physics step. On arrival it restores
 * the player's physics and controls, applies an exit impulse and starts Coroutine_XForceAfterExit
 * for decaying sideways pushes. The triggered flag blocks the trigger callbacks until
 * ActivateAgain runs after the launch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PortalTrampoline : MonoBehaviour {
    [Header("Detail")]
    [SerializeField] [Range(0, 50)] float speed = 0;
    [SerializeField] Vector2 addForceMultiplierOnExit;

    [Header("Child")]
    [SerializeField] Transform exitTarget;

    [Header("UI")]
    [SerializeField] UITextItem txtItem_Input;

    bool triggered;

    Animator anim;
    BoxCollider2D coll;
    SceneController sceneController;

    void SetInitials()
    {
        // If no "MainCameraParent" object exists, it returns and leaves all references null.
        if(sceneController != null)return;
        
        GameObject g = GameObject.FindGameObjectWithTag("MainCameraParent");
        if(g == null)return;
        sceneController = g.GetComponent<SceneController>();

        anim = GetComponent<Animator>();
        coll = GetComponent<BoxCollider2D>();
    }
    
    void OnEnable()
    {
        SetInitials();
        // The portal is re-armed every time the object is enabled, for example after Anim_Disable
        // deactivated it.
        ActivateAgain();
    }

    void ActivateAgain()
    {
        triggered = false;
        coll.enabled = true;
        txtItem_Input.gameObject.SetActive(true);
    }

    public void Disable()
    {
        coll.enabled = false;
        txtItem_Input.gameObject.SetActive(false);
        anim.SetTrigger("off");
    }

    public void Portal_GoIn()
    {
        triggered = true;

        // Clears the in-range reference so the player no longer points at this portal during
        // transit.
        if(sceneController.pScript.portalTrampolineInRange == this) 
            sceneController.pScript.portalTrampolineInRange = null;

        sceneController.pScript.DodgeCancel(false);
        sceneController.pScript.EnterPortalTramboline();
        // The length returned by PlayerVacuum becomes the delay before the "pull" trigger.
        float animLength = sceneController.pScript.pAnim.PlayerVacuum(transform.position);
        txtItem_Input.gameObject.SetActive(false);
        sceneController.soundScript.Play_PortalTrampoline_Activate(transform.position);

        StartCoroutine(Coroutine_MoveToExit(animLength));
    }

    IEnumerator Coroutine_MoveToExit(float waitBeforeMove)
    {
        yield return new WaitForSeconds(waitBeforeMove);

        anim.SetTrigger("pull");

        yield return new WaitForSeconds(0.35f);

        Player player = sceneController.pScript;
        Vector3 beginPos = transform.position;
        // Keeps the player's own z so only x and y snap to the portal.
        beginPos.z = sceneController.player.transform.position.z;
        player.transform.position = beginPos;
        player.anim.SetBool("portal_move", true);
        player.rBody.constraints = RigidbodyConstraints2D.None;
        player.SetColl_State(false);
        player.cController.TurnRight();

        Vector3 diffPlayerToTarget = exitTarget.position-player.transform.position;
        // Example: a target 3 right and 3 up gives Atan2(3,3) = 45°, so the player is rotated 45°
        // to face it.
        float angleToExitTarget = (Mathf.Atan2(diffPlayerToTarget.y, diffPlayerToTarget.x) * Mathf.Rad2Deg);
        player.transform.rotation = Quaternion.Euler(0, 0, angleToExitTarget);

        anim.SetTrigger("push");
        sceneController.soundScript.Play_PortalTrampoline_Jump(transform.position);

        // The facing sign is saved so it can be restored when the target lies almost straight
        // above or below.
        float lossyScaleX_BeforePortal = player.transform.lossyScale.x;

        // Example: speed 10 with fixedDeltaTime 0.02 moves the player 0.2 units per physics step.
        float speedCur = speed * Time.fixedDeltaTime;
        // Captured before moving, so the launch direction is the portal-to-target direction.
        Vector2 diff = new Vector2(exitTarget.position.x-player.transform.position.x, exitTarget.position.y-player.transform.position.y);
        
        Vector3 exitPos = new Vector3(exitTarget.position.x, exitTarget.position.y, player.transform.position.z);
        if(speedCur <= 0f) speedCur = Vector3.Distance(player.transform.position, exitPos);

        float distance = 999f;
        // The loop ends within 0.25 units of the target. If speedCur is 0 (speed 0), the player
        // is placed at the target in a single step.
        do
        {
            
            player.transform.position = Vector3.MoveTowards(player.transform.position, exitPos, speedCur);
            yield return new WaitForFixedUpdate();
            
            distance = Vector2.Distance(player.transform.position, exitTarget.position);
        }while(distance > 0.25f);

        player.rBody.isKinematic = false;

        player.anim.SetBool("portal_transition", false);
        player.anim.SetBool("portal_move", false);

        player.transform.rotation = Quaternion.identity;
        player.rBody.constraints = RigidbodyConstraints2D.FreezeRotation;

        // A horizontal travel of more than 0.1 sets the facing by direction; otherwise the facing
        // is restored from the lossyScale sign recorded before the move.
        if(beginPos.x < exitTarget.position.x-0.1f) player.cController.TurnRight();
        else if(beginPos.x > exitTarget.position.x+0.1f) player.cController.TurnLeftt();
        else if(lossyScaleX_BeforePortal > 0 && player.transform.lossyScale.x < 0) player.cController.TurnRight();
        else if(lossyScaleX_BeforePortal < 0 && player.transform.lossyScale.x > 0) player.cController.TurnLeftt();

        player.SetColl_State(true);
        player.MoveState_Set(PlayerMoveState.Fall);
        player.pAnim.RestoreGravity();
        player.jump2Used = false;
        player.dodgeAirUsed = false;
        player.meleeAirUsed = false;
        player.ControlEnabled_InGame(true);

        Vector2 normalizedDiff = diff.normalized;
        // The y clamp forces an upward launch. Example: diff (1,0) becomes (1,0.6); with speed 10
        // and a multiplier of (2,1) the impulse is (20,6).
        if(normalizedDiff.y < 0.6f) normalizedDiff.y = 0.6f;
        normalizedDiff.x *= addForceMultiplierOnExit.x * speed;
        normalizedDiff.y *= addForceMultiplierOnExit.y * speed;

        player.rBody.AddForce(normalizedDiff, ForceMode2D.Impulse);

        sceneController.soundScript.Play_PortalTrampoline_BackToPlayer(player.transform.position);

        // Re-arms the portal right after the launch so it can be used again.
        ActivateAgain();
        player.inPortalTrampoline = false;

        StartCoroutine(Coroutine_XForceAfterExit(normalizedDiff.x));
    }

    IEnumerator Coroutine_XForceAfterExit(float beginForceX)
    {
        Player player = sceneController.pScript;
        Vector2 curForce = new Vector2(beginForceX, 0);
        do{
            if(player.climbing)break;

            // The force decays by 10% each step and is scaled again by speed and multiplier; y
            // stays 0. Starting from 20, about 51 steps pass before |x| ≤ 0.1, unless climbing
            // stops it sooner.
            curForce.x *=0.9f;

            player.rBody.AddForce(curForce*speed*addForceMultiplierOnExit, ForceMode2D.Impulse);

            yield return new WaitForFixedUpdate();
        }while(curForce.x < -0.1f || curForce.x > 0.1f);
    }

    void OnTriggerStay2D(Collider2D _col)
    {
        if(triggered)return;
        SetInitials();

        // Accepts either playerLayer or layer 25, with the tag "Player" or "PlayerTrigger".
        if(!(_col.gameObject.layer == (int)LayerList.playerLayer || _col.gameObject.layer == 25)) return;
        if(!_col.CompareTag("Player") && !_col.CompareTag("PlayerTrigger")) return;

        // Without a dodge the portal only offers itself as in range; entry happens only while
        // dodgeMove is true.
        if(!sceneController.pScript.dodgeMove)
        {
            if(sceneController.pScript.portalTrampolineInRange != this) sceneController.pScript.portalTrampolineInRange = this;
            return;
        }

        Portal_GoIn();


    }

    void OnTriggerExit2D(Collider2D _col)
    {
        if(triggered)return;
        SetInitials();
        
        if(!(_col.gameObject.layer == (int)LayerList.playerLayer || _col.gameObject.layer == 25)) return;
        if(!_col.CompareTag("Player") && !_col.CompareTag("PlayerTrigger")) return;

        // Clears the reference only if this portal is the one registered, so leaving does not
        // unset another portal.
        if(sceneController.pScript.portalTrampolineInRange == this) sceneController.pScript.portalTrampolineInRange = null;
    }

    public void Anim_Disable()
    {
        gameObject.SetActive(false);
    }
}
