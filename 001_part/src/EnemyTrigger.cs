/*
 * Handles the trigger contacts of an enemy's child collider. Explosion triggers deal blast damage
 * and can count environmental hits and kills. For Fly enemies, a player dash either gets parried
 * and turns the fly to the player's side or makes it explode, and a fly on the player's side
 * explodes on touching another explodable enemy. Other enemies gather merge candidates into the
 * Enemy's two parallel lists, which are removed again on exit. Contact with a WallGlue collider
 * parents the enemy under that collider's parent, and exit unparents it after a delay.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class EnemyTrigger : MonoBehaviour
{
    bool dodge;

    Transform enemyParent;
    [HideInInspector] public Enemy eScript;

    private Coroutine parentExitCoroutine;

    void Awake()
    {
        eScript = GetComponentInParent<Enemy>();
        // When the parent lookup returns null, the Enemy is read directly from the grandparent.
        if (eScript == null) { eScript = transform.parent.parent.GetComponent<Enemy>(); }
    }

    /// <summary>
    /// Set the dodge trigger state
    /// </summary>
    /// <param name="state"></param>
    public void Dodge_Set(bool state)
    {
        dodge = state;
    }

    /// <summary>
    /// Check if this trigger has been activated recently
    /// </summary>
    /// <returns>Dodge State</returns>
    public bool Dodge_Get()
    {
        return dodge;
    }

    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        // Only explosive / explodable contacts, unless this enemy is a fly
        if (_coll.gameObject.layer != 26
            && eScript.type != EnemyType.Fly) { return; }

        // EXPLODIABLE OBJECT
        if (_coll.gameObject.CompareTag("ExplodeTrigger"))
        {
            // Take Damage
            Explode explode = _coll.transform.parent.GetComponent<Explode>();
            // Damage is computed for the enemy's own position, and the blast position and kick
            // come from the Explode on the trigger's parent.
            eScript.BlastDamage(explode.GetExplodeDamage(eScript.transform.position), explode.explodePos, explode.explodeBlastKick, true, true);

            if (explode.environmentalHit)
            {
                eScript.sceneController.comboController.ComboIncrease(ComboType.EnvironmentalHit);

                // Health is read after BlastDamage, so a kill caused by this blast counts toward
                // the achievement.
                if (eScript.health <= 0)
                {
                    AchievementManager.Achievement_CachedProgress_Increase(AchievementID.EnvironmentalKill, AchievementID.EnvironmentalKill_Progress, AchievementID.EnvironmentalKill_ProgressGoal);
                }
            }
        }
        // FLY: Takes dash damage but if it hits another enemy, abosrb and gains strength
        else if (eScript.type == EnemyType.Fly)
        {
            // Dashing
            if (_coll.gameObject.layer == 25)
            {
                // A dash counts only when the player is not in dodge movement and this fly has not
                // already been turned.
                if (!eScript.sceneController.pScript.dodgeMove && !eScript.onPlayersSide)
                {
                    // Close Call ?
                    if (eScript.sceneController.pScript.shieldScript.parryActive 
                        && !eScript.onPlayersSide
                        && HelperFunctions.IsFacingEachOther(eScript.player.transform, eScript.transform))
                    {
                        // The flag is set before anything else, so later dash contacts fail the
                        // check above and are ignored.
                        eScript.onPlayersSide = true;

                        // Parry
                        eScript.sceneController.pScript.shieldScript.Parry(true);

                        eScript.eyeScript.blind = true;
                        eScript.InstantFlip();
                        eScript.eyeScript.canFlip = false;
                        eScript.running = true;
                        // Each turned fly gets a one-time speed boost, for example a run speed of
                        // 4 becomes 6.
                        eScript.runSpeed *= 1.5f;

                        // Remove attack animations
                        eScript.animScript.Warning(false);
                        eScript.animScript.DisableColorFlash(ColorFlashTypes.Melee);
                    }
                    else
                    {
                        eScript.attackController.ExplodeAnimStart();
                    }

                    // Every counted dash ends here, parried or not, so the dash contact never
                    // reaches the merge logic.
                    return;
                }
            }
            // Explodable Enemy
            else if (_coll.gameObject.layer == 26)
            {
                // The Enemy is read from the collider's parent. A fly only explodes on it when the
                // fly is on the player's side and the other enemy is not a Fly.
                Enemy addStrengthEnemy = _coll.transform.parent.GetComponent<Enemy>();

                // If touched explodable enemy & can absorb it
                if (addStrengthEnemy != null
                    && eScript.type == EnemyType.Fly
                    && eScript.onPlayersSide
                    && addStrengthEnemy.type != EnemyType.Fly)
                {
                    eScript.attackController.ExplodeAnimStart();
                    return;
                }
            }
        }
        else
        {
            // Merging needs the global merge system, an upper level to merge into, this enemy's
            // permission and no recent dodge.
            if (!eScript.sceneController.enemyMergeController.mergeSystemActive) { return; }

            // Cannot find Upper Level {null}
            if (!eScript.hasUpperLevel) { return; }
            if (!eScript.canMerge) { return; }

            // Merge Melee - Dodge State Check
            if (Dodge_Get()) { return; }

            GameObject enemyObj = _coll.transform.parent.gameObject;
            // A Holder parent is skipped so the stored key is the Enemy's own object, the same
            // rule as in SetInitials of other enemy parts.
            if (enemyObj.name == "Holder") { enemyObj = enemyObj.transform.parent.gameObject; }

            if (!eScript.enemiesInRange.Contains(enemyObj))
            {
                Enemy enemy = enemyObj.GetComponent<Enemy>();
                if (enemy != null && enemy.canMerge)
                {
                    // Two enemies of the same type are candidates only at equal level; different
                    // types are accepted at any level.
                    if ((eScript.type == enemy.type && eScript.level == enemy.level)
                            || eScript.type != enemy.type)
                    {
                        // Both lists grow together, so they stay parallel for the removal on exit.
                        eScript.enemiesInRange.Add(enemyObj);
                        eScript.enemiesInRangeScript.Add(enemy);
                    }
                }
            }
        }
    }

    protected void OnTriggerStay2D(Collider2D _coll)
    {
        if (_coll.gameObject.layer != 15 && !_coll.gameObject.CompareTag("Wall")) { return; }

        if (_coll.gameObject.CompareTag("WallGlue"))
        {
            // The cached parent lets the enemy be reparented only when the glue's parent changes,
            // not on every stay frame.
            if (enemyParent != _coll.transform.parent)
            {
                enemyParent = _coll.transform.parent;
                eScript.transform.SetParent(enemyParent);
            }
        }
    }

    protected void OnTriggerExit2D(Collider2D _coll)
    {
        if (_coll.gameObject.layer == 15 || _coll.gameObject.CompareTag("Wall"))
        {
            if (_coll.gameObject.CompareTag("WallGlue"))
            {
                if (enemyParent == _coll.transform.parent)
                {
                    float waitTime = 0.3f;
                    eScript.parentMovingObj = _coll.transform.parent.GetComponent<MovingObject>();

                    // Leaving a MovingObject uses the enemy's own exit time instead of the 0.3
                    // second default, and the platform is stored on the Enemy.
                    if (eScript.parentMovingObj != null) { waitTime = eScript.movingPlatformExitTime; }

                    StartParentExitCoroutine(waitTime);
                }
            }
        }
        else if (_coll.gameObject.layer == 26)
        {
            // The same hasUpperLevel check gates adding and removing, so candidates are only
            // removed when they could have been added.
            if (eScript.hasUpperLevel)
            {
                // The removal key must match the one added in OnTriggerEnter2D, the Enemy's object.
                GameObject enemyObj = _coll.transform.parent.gameObject;
                if (enemyObj.name == "Holder") { enemyObj = enemyObj.transform.parent.gameObject; }
                if (eScript.enemiesInRange.Contains(enemyObj))
                {
                    Enemy enemyScript = enemyObj.GetComponent<Enemy>();

                    eScript.enemiesInRange.Remove(enemyObj);
                    eScript.enemiesInRangeScript.Remove(enemyScript);
                }
            }
        }
    }

    #region Parent Exit - Coroutine

    private void StartParentExitCoroutine(float time)
    {
        // A pending exit is cancelled, so only the latest delay takes effect.
        if (parentExitCoroutine != null) { StopCoroutine(parentExitCoroutine); }
        parentExitCoroutine = null;

        if (gameObject.activeInHierarchy)
        {
            parentExitCoroutine = StartCoroutine(ParentExitCoroutine(time));
        }
        else
        {
            // An inactive object cannot start coroutines, so the exit runs at once.
            ParentExit();
        }
    }

    // Remove the parent after a delay
    IEnumerator ParentExitCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        ParentExit();
        parentExitCoroutine = null;
    }

    // Instantly remove the parent
    void ParentExit()
    {
        // The parent is cleared only if the stored platform is still this trigger's grandparent.
        // Otherwise the enemy has moved on and nothing changes.
        if (enemyParent == transform.parent.parent)
        {
            enemyParent = null;

            if (gameObject.activeInHierarchy)
            {
                // Passing the now-null parent moves the enemy to the scene root.
                eScript.transform.SetParent(enemyParent);
            }
        }
    }
    #endregion
}
