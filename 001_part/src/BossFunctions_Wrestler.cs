/*
 * Drives a melee boss through its phases. NewPhase edits the shared attack definitions by
 * attackID, TeleportToNextScene hides the boss and moves a portal next to the player, Phase_End
 * plays a cutscene that refocuses the camera and loads the next level, and OnDead shuts down its
 * senses and attacks. All state is read from and written to the Enemy component and the serialized
 * portal, object list and hologram phone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossFunctions_Wrestler : MonoBehaviour, IBossFunctions
{
    [SerializeField] List<GameObject> listActivateOnTeleport;
    [SerializeField] Portal portal;
    [SerializeField] UIHologramPhone hologramPhone;

    Enemy eScript;

    private void Awake()
    {
        eScript = GetComponent<Enemy>();
    }

    /// <summary>
    /// Every phase first ends any stun and cancels current actions. Phase 2 enables melee_fly and,
    /// in every attack except melee2, renames melee2 combo follow-ups to melee3. Phase 3 scales
    /// preparation times, sets the melee cooldown to 3 s and enables the jump attack. Other phases
    /// only do the cancelling.
    /// </summary>
    public void NewPhase(int phase)
    {
        eScript.StunDeactivate();
        eScript.CancelActions_WithStop();

        if (phase == 2)
        {
            for (int a = 0; a < eScript.attackController.listAttackDetail.Count; a++)
            {
                if (eScript.attackController.listAttackDetail[a].attackID == "melee_fly")
                {
                    eScript.attackController.listAttackDetail[a].disable = false;
                }

                // melee2's own combo list is left as it is.
                if (eScript.attackController.listAttackDetail[a].attackID != "melee2")
                {
                    for (int b = 0; b < eScript.attackController.listAttackDetail[a].comboList.Count; b++)
                    {
                        if (eScript.attackController.listAttackDetail[a].comboList[b].attackID == "melee2")
                        {
                            eScript.attackController.listAttackDetail[a].comboList[b].attackID = "melee3";
                        }
                    }
                }
            }
        }
        else if (phase == 3)
        {
            for (int a = 0; a < eScript.attackController.listAttackDetail.Count; a++)
            {
                if (eScript.attackController.listAttackDetail[a].attackID == "melee")
                {
                    var x = eScript.attackController.listAttackDetail[a].attackPreparationTime;
                    // The change is made in place on the shared list, so a second phase-3 call
                    // compounds it: (1, 2) becomes (0.6, 1.2) and then (0.36, 0.72).
                    eScript.attackController.listAttackDetail[a].attackPreparationTime = x * 0.6f;
                    eScript.attackController.listAttackDetail[a].cooldown = 3f;
                }
                else if (eScript.attackController.listAttackDetail[a].attackID == "melee2")
                {
                    var x = eScript.attackController.listAttackDetail[a].attackPreparationTime;
                    eScript.attackController.listAttackDetail[a].attackPreparationTime = x * 0.5f;
                }
                else if (eScript.attackController.listAttackDetail[a].attackID == "melee3")
                {
                    var x = eScript.attackController.listAttackDetail[a].attackPreparationTime;
                    eScript.attackController.listAttackDetail[a].attackPreparationTime = x * 0.5f;
                }
                else if (eScript.attackController.listAttackDetail[a].attackID == "melee_fly")
                {
                    var x = eScript.attackController.listAttackDetail[a].attackPreparationTime;
                    eScript.attackController.listAttackDetail[a].attackPreparationTime = x * 0.6f;
                }
                else if (eScript.attackController.listAttackDetail[a].attackID == "melee_jump_attack")
                {
                    eScript.attackController.listAttackDetail[a].disable = false;
                }
            }
        }
    }

    public void TeleportToNextScene()
    {
        eScript.attackController.DisableAttack();
        eScript.triggerObj.gameObject.SetActive(false);
        eScript.controlEnabled = false;
        eScript.eCanvas.gameObject.SetActive(false);

        eScript.sceneController.objectPool.GetObj_Effect(EffectType.PortalEnemy, 1, transform.position.x, transform.position.y + 1, transform.position.z + 0.01f);

        eScript.anim.SetTrigger("portal_go");
        eScript.anim.SetBool("portal_go_bool", true);

        // Clears velocity so the boss does not slide during the exit animation.
        eScript.rBody.velocity = Vector2.zero;

        if (portal != null)
        {
            StartCoroutine(Coroutine_AfterTeleport());
        }
    }

    IEnumerator Coroutine_AfterTeleport()
    {
        if (portal == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(1f);

        // Checked again after the wait, since the portal may have been destroyed meanwhile.
        if (portal == null)
        {
            yield break;
        }
        float xPos = eScript.sceneController.player.transform.position.x;
        // With the player at x -12 the portal goes to -7; at x -10 or at x 0 it goes 5 units left,
        // to -15 or -5.
        if (xPos <= -10)
        {
            xPos = xPos + 5;
        }
        else
        {
            xPos = xPos - 5;
        }
        portal.transform.position = new Vector3(xPos, portal.transform.position.y, portal.transform.position.z);

        for (int a = 0; a < listActivateOnTeleport.Count; a++)
        {
            if (listActivateOnTeleport[a] == null)
            {
                continue;
            }

            listActivateOnTeleport[a].SetActive(true);
        }
    }

    public void Flip_AccordingToScenePos()
    {
        // Flips when the sign of the x position matches the sign of the x scale. At x exactly 0 it
        // never flips.
        if ((transform.position.x < 0 && transform.localScale.x < 0) || (transform.position.x > 0 && transform.localScale.x > 0))
        {
            eScript.InstantFlip();
        }
    }

    public void Phase_End()
    {
        eScript.CancelActions_WithStop();
        eScript.anim.ResetTrigger("to_idle");
        eScript.anim.SetBool("phase_transition", true);
        eScript.controlEnabled = false;
        eScript.invincible = true;
        eScript.attackController.canAttack = false;

        if (transform.position.x < 0 && transform.localScale.x < 0)
        {
            // For example, a boss at x -3 flips because it is left of -2; at x -1 it flips only if
            // the player is to its right.
            if (transform.position.x < eScript.player.transform.position.x || transform.position.x < -2)
            {
                eScript.InstantFlip();
            }
        }
        else if (transform.position.x > 0 && transform.localScale.x > 0)
        {
            if (transform.position.x > eScript.player.transform.position.x || transform.position.x > 2)
            {
                eScript.InstantFlip();
            }
        }

        StartCoroutine(Coroutine_Phase_End());
    }

    IEnumerator Coroutine_Phase_End()
    {
        yield return null;

        eScript.anim.SetTrigger("phase_end");
        eScript.SharpStop(true, true, true);

        // Only the bottom border stays meaningful; the other three are pushed out to ±500 while
        // the camera follows the boss at zoom 6.
        eScript.sceneController.camScript.ChangeCamBorderBottom(-5.3f);
        eScript.sceneController.camScript.ChangeCamBorderUp(500);
        eScript.sceneController.camScript.ChangeCamBorderLeft(-500);
        eScript.sceneController.camScript.ChangeCamBorderRight(500);

        eScript.sceneController.camScript.target = gameObject;
        eScript.sceneController.camScript.ZoomPermanent_Basic(6);
        eScript.sceneController.camScript.ChangeCamTargetDiffX(0);

        // The next level loads 4 s after the phase_end trigger.
        yield return new WaitForSeconds(4f);

        eScript.sceneController.Scene_NextLevel();
    }

    /// <summary>
    /// Leaves the body in place but stops attacks, coroutines, effects and animation coroutines,
    /// blinds the eye and locks flipping after one last turn.
    /// </summary>
    public void OnDead()
    {
        eScript.attackController.DisableAttack();
        eScript.StopCoroutines();
        eScript.eCanvas.ClearEffect();
        eScript.animScript.StopAllAnimCoroutines();

        eScript.eyeScript.alwaysSearchPlayer = false;
        eScript.eyeScript.alwaysSeePlayer = false;
        eScript.eyeScript.SeingPlayer_Set(false);
        eScript.eyeScript.blind = true;
        eScript.attackController.canAttack = false;

        Flip_AccordingToScenePos();
        eScript.eyeScript.canFlip = false;
        // The hologram phone is moved only when the boss is mirrored; otherwise its position is
        // left unchanged.
        if (transform.lossyScale.x < 0)
        {
            hologramPhone.transform.localPosition = new Vector3(2.6f, hologramPhone.transform.localPosition.y,
                hologramPhone.transform.localPosition.z);
        }
    }
}
