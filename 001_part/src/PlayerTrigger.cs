/*
 * Handles the player's body triggers: enemy contact, explosion hits, wall climbing and sticking to
 * moving "WallGlue" surfaces. Two box colliders, colUp and colDown, form the trigger body.
 * FixedUpdate sets Player.collidingWithEnemy from an overlap box on the "EnemyTrigger" layer. An
 * explosion trigger is ignored by both colliders after one hit and let back in after a second if
 * the player survived. Stay and exit callbacks, gated on Player.controlEnabled, start climbs and
 * set or clear the player's parent through the Player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerTrigger : MonoBehaviour
{
    public BoxCollider2D colUp;
    public BoxCollider2D colDown;

    [SerializeField] private Vector2 overlapSize;

    /// <summary>
    /// Colliders currently ignored after an explosion hit; a collider here cannot damage the player
    /// again until its delayed removal.
    /// </summary>
    private List<Collider2D> listIgnoredColliders;

    private int layerMask_enemyTrigger;

    private Player pScript;

    private void Awake ()
    {
        SetInitials();
    }

    /// <summary>
    /// Safe to call more than once: once pScript is set it returns, so the list is created only
    /// once. ChangeUpColStatus calls it in case it runs before Awake.
    /// </summary>
    private void SetInitials ()
    {
        if (pScript != null)
        {
            return;
        }

        pScript = GetComponentInParent<Player>();
        listIgnoredColliders = new List<Collider2D>();

        layerMask_enemyTrigger = LayerMask.GetMask("EnemyTrigger");
    }

    private void FixedUpdate ()
    {
        // A disguised player never counts as touching an enemy.
        if (pScript.pAnim.disguised == true)
        {
            pScript.collidingWithEnemy = false;
            return;
        }

        // The overlap box is centred on this transform, with no rotation, using overlapSize, and
        // only tests the EnemyTrigger layer.
        pScript.collidingWithEnemy = Physics2D.OverlapBox(transform.position, overlapSize, 0, layerMask_enemyTrigger) != null;
    }

    private void ActivateColls (bool state)
    {
        if (colUp.enabled != state)
        {
            colUp.enabled = state;
        }

        if (colDown.enabled != state)
        {
            colDown.enabled = state;
        }
    }

    public void ChangeUpColStatus (bool status)
    {
        SetInitials();

        if (colUp.enabled != status)
        {
            colUp.enabled = status;
        }
    }

    private IEnumerator Coroutine_RemoveFromIgnoredCollidersList (Collider2D _coll)
    {
        // After one second the ignored collider may collide again. A destroyed collider compares
        // equal to null here, and the coroutine ends.
        yield return new WaitForSeconds(1f);

        if (_coll == null)
        {
            yield break;
        }

        if (listIgnoredColliders.Contains(_coll))
        {
            // Bullets restore contact through their own SetPlayerCollision; other colliders have
            // the physics ignore pair on both player colliders undone.
            if (_coll.gameObject.CompareTag("Bullet"))
            {
                _coll.GetComponent<Bullet>().SetPlayerCollision(true);
            }
            else
            {
                Physics2D.IgnoreCollision(colUp, _coll, false);
                Physics2D.IgnoreCollision(colDown, _coll, false);
            }

            listIgnoredColliders.Remove(_coll);
        }
    }

    private void SetPlayerParent (Transform parentToSet)
    {
        pScript.ParentSet(parentToSet);

        // Only a moving object that is neither vertical nor circular and has movePoints of zero
        // adds camera speed, at half its speed: a speed of 4 gives camExtraSpeed 2.
        if (pScript.parentMovingObj != null)
        {
            if (!pScript.parentMovingObj.vertical && !pScript.parentMovingObj.circle && pScript.parentMovingObj.movePoints == Vector2.zero)
            {
                pScript.camExtraSpeed = pScript.parentMovingObj.speed * 0.5f;
            }
        }
    }

    public void RefreshTrigger ()
    {
        // Both colliders are turned off now and back on after the next physics step, so the
        // physics engine runs one fixed step with them disabled.
        ActivateColls(false);
        StartCoroutine(Coroutine_EnableColls());
    }

    private IEnumerator Coroutine_EnableColls ()
    {
        yield return new WaitForFixedUpdate();

        ActivateColls(true);
    }

    protected void OnTriggerEnter2D (Collider2D _coll)
    {
        // Only colliders on layer 26 tagged "ExplodeTrigger" are handled, and each is handled once
        // while it is in the ignore list.
        if (_coll.gameObject.layer == 26)
        {
            if (listIgnoredColliders.Contains(_coll))
            {
                return;
            }

            if (_coll.gameObject.CompareTag("ExplodeTrigger"))
            {
                // Ignoring collision with both player colliders before applying damage stops the
                // same blast from hitting again through colUp or colDown.
                Physics2D.IgnoreCollision(colUp, _coll, true);
                Physics2D.IgnoreCollision(colDown, _coll, true);
                if (!listIgnoredColliders.Contains(_coll))
                {
                    listIgnoredColliders.Add(_coll);
                }

                Explode explode = _coll.transform.parent.GetComponent<Explode>();
                // Damage comes from the Explode component on the trigger's parent, measured at the
                // player's position. The knockback is taken from the trigger's position and
                // explodeBlastKick.
                pScript.BlastDamage(explode.GetExplodeDamage(pScript.transform.position), _coll.transform.position, explode.explodeBlastKick);

                // When health is zero or less, no removal is scheduled, so the collider stays
                // ignored and listed.
                if (pScript.health > 0f)
                {
                    StartCoroutine(Coroutine_RemoveFromIgnoredCollidersList(_coll));
                }
            }
        }
    }

    protected void OnTriggerStay2D (Collider2D _coll)
    {
        if (pScript.controlEnabled)
        {
            // A collider's tag cannot be both "Wall" and "WallSide" or "WallGlue", so the inner
            // branches only run for layer 15 colliders.
            if (_coll.gameObject.layer == 15 || _coll.gameObject.CompareTag("Wall"))
            {
                if (_coll.gameObject.CompareTag("WallSide"))
                {
                    float climbLimit = 0.7f;

                    if (pScript.dodgeMove)
                    {
                        climbLimit += 1.05f;
                    }

                    // A climb is tried only when the player can cancel the current action, is
                    // dodging, or is in a "melee_jump" melee attack.
                    if (pScript.allowCancel || pScript.dodgeMove || (pScript.meleeAttack && pScript.meleeAttackType == "melee_jump"))
                    {
                        bool facingLeftSide = false;
                        if (_coll.gameObject.name == "LeftSide")
                        {
                            facingLeftSide = true;
                        }

                        // The side sign is 1 on the "LeftSide" collider and -1 otherwise. With the
                        // collider at x 10 and climbPos (0.5, 1.2), the target is x 10.5 on the
                        // left side and 9.5 on the right, with y raised by 1.2 either way.
                        int side = 1;
                        if (!facingLeftSide)
                        {
                            side *= -1;
                        }

                        WallSide wsScript = _coll.transform.parent.GetComponent<WallSide>();
                        Vector2 climbPos = new Vector2(_coll.transform.position.x + (wsScript.climbPos.x * side), _coll.transform.position.y + wsScript.climbPos.y);

                        // Climb receives the collider's grandparent object, and afterwards
                        // pScript.climbing tells whether the climb started.
                        pScript.Climb(facingLeftSide, climbPos, _coll.transform.parent.parent.gameObject);

                        if (pScript.climbing)
                        {
                            if (wsScript.mainParent != null)
                            {
                                // During a climb the player is parented to the wall's mainParent,
                                // if set, so it moves with that object.
                                SetPlayerParent(wsScript.mainParent);
                            }

                            return;
                        }
                    }
                }
                else if (_coll.gameObject.CompareTag("WallGlue"))
                {
                    // Re-parents only when not already parented to this glue surface and not
                    // climbing, so staying inside the trigger does not reset the parent every
                    // step.
                    if (pScript.playerParent != _coll.transform.parent && !pScript.climbing)
                    {
                        SetPlayerParent(_coll.transform.parent);
                    }
                }
            }
        }
    }

    protected void OnTriggerExit2D (Collider2D _coll)
    {
        if (pScript.controlEnabled)
        {
            if (_coll.gameObject.layer == 15)
            {
                if (_coll.gameObject.CompareTag("WallGlue"))
                {
                    // Only leaving the surface the player is parented to ends the parenting.
                    // exitForce defaults to true when the collider has no WallGlue component.
                    if (pScript.playerParent == _coll.transform.parent)
                    {
                        bool exitForce = true;
                        WallGlue wg = _coll.GetComponent<WallGlue>();
                        if (wg != null)
                        {
                            exitForce = wg.exitForce;
                        }

                        pScript.ParentExit(exitForce);
                    }
                }
            }
        }
    }
}
