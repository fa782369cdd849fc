/*
 * Runs an explosion for an enemy, a bullet or another parent object: an optional warning sprite
 * and delay, then camera shake, one sound chosen by soundType, an optional pooled effect and an
 * enabled trigger collider, then teardown. ExplodeStartWithWarning or ExplodeBegin starts it.
 * Bullets schedule their own end four physics steps later; other parents need ExplodeEnd or
 * ExplodeEnd_WithDelay to be called. ExplodeBegin sets explodeActive, explodePos and
 * environmentalHit as public state for other code to read. The SceneController is looked up by tag
 * once and cached.
 */
using System.Collections;
using UnityEngine;

public class Explode : MonoBehaviour
{
    [SerializeField]
    private GameObject mainParent;
    [Tooltip("Could not delete because of dependencies. Replace with soundType completely, if possible.")]
    public bool soundOn = true;

    [Header("Child")]
    public CircleCollider2D collExplodeTrigger;
    public SpriteRenderer srExplodeWarning;

    [Header("Explode Details - Damage/Force")]
    [SerializeField]
    private int explodeDamage;
    public Vector2 explodeBlastKick;
    public bool explodeOnSurface;

    [Header("Explode Details - Shake")]
    [Range(0f, 1f)]
    public float explode_shakeAmount;
    [Range(0f, 1f)]
    public float explode_shakeDuration;

    [Header("Explode Details - Timing")]
    [Range(0f, 5f)]
    public float beforeExplodeWaitTime;

    [Header("Explode Details - Audio")]
    public ExplodeSoundType soundType;

    [Header("Effect")]
    [SerializeField]
    private bool createExplodeEffect;

    [Header("Other Details")]
    [SerializeField]
    private bool isBoomerangBomb = false;

    [HideInInspector]
    public bool environmentalHit; //causes kills to be environmental

    [HideInInspector]
    public bool explodeActive;

    [HideInInspector]
    public Vector3 explodePos;

    /// <summary>
    /// Both are resolved once in Awake from mainParent and either may be null; ExplodeBegin and
    /// ExplodeEnd branch on which exists, checking the enemy first.
    /// </summary>
    Enemy eScript;
    Bullet bulletScript;
    /// <summary>
    /// Holds the pending warning countdown so that a repeated start can cancel it instead of
    /// running two.
    /// </summary>
    Coroutine coroutine_explodeStart;
    SceneController sceneController;


    private void Awake()
    {
        if (mainParent != null)
        {
            eScript = mainParent.GetComponent<Enemy>();
            bulletScript = mainParent.GetComponent<Bullet>();
        }

        SetSceneReferences();
    }

    void SetSceneReferences()
    {
        // Once cached, later calls from ExplodeBegin return here without searching the scene
        // again.
        if (sceneController != null)
            return;

        // The scene needs an object tagged MainCameraParent with a SceneController, because sc is
        // used straight away.
        GameObject sc = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = sc.GetComponent<SceneController>();
    }

    public int GetExplodeDamage(Vector3 hitPos)
    {
        // hitPos is currently ignored.
        return explodeDamage;
    }

    public void ExplodeStartWithWarning()
    {
        // Cancelling first means a restart begins a fresh countdown.
        Coroutine_ExplodeStart_Stop();

        // A wait of zero or less skips the warning and explodes within this call.
        if (beforeExplodeWaitTime <= 0f)
        {
            ExplodeBegin();
            return;
        }
        else
        {
            // Coroutines cannot start on an inactive object, so the parent is removed without
            // exploding; bullets go through their own Destroy with explodeActive cleared.
            if (!gameObject.activeInHierarchy)
            {
                if (bulletScript != null)
                {
                    explodeActive = false;
                    bulletScript.Destroy();
                }
                else
                    Destroy(gameObject);

                return;
            }

            coroutine_explodeStart = StartCoroutine(Coroutine_ExplodeStart());
        }
    }

    IEnumerator Coroutine_ExplodeStart()
    {
        ExplodeWarning();
        yield return new WaitForSeconds(beforeExplodeWaitTime);

        ExplodeBegin();

        // Cleared so that a later stop call does not target a finished coroutine.
        coroutine_explodeStart = null;
    }

    void Coroutine_ExplodeStart_Stop()
    {
        if (coroutine_explodeStart == null)
            return;

        StopCoroutine(coroutine_explodeStart);
        coroutine_explodeStart = null;
    }

    public void ExplodeWarning()
    {
        srExplodeWarning.gameObject.SetActive(true);
    }

    public void ExplodeBegin()
    {
        SetSceneReferences();

        if (eScript != null)
            eScript.animScript.Warning(false);

        explodeActive = true;
        // Reset on every blast; only Boomer enemies and the three bullet types below set it back
        // to true.
        environmentalHit = false;

        sceneController.camShakeScript.ShakeIt(explode_shakeDuration, explode_shakeAmount, Vector2.zero);

        srExplodeWarning.gameObject.SetActive(false);
        // Defaults to this transform; the bullet branch overrides it with latestPos.
        explodePos = transform.position;

        if (eScript != null)
        {
            if (eScript.type == EnemyType.Boomer)
            {
                environmentalHit = true;
            }
        }
        else if (bulletScript != null)
        {
            explodePos = bulletScript.latestPos;

            // Freezing keeps the bullet at the blast point while the trigger is active.
            bulletScript.rigid.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePosition;
            // Only the bullet path schedules its own end; enemies and other parents rely on an
            // outside caller.
            StartCoroutine(Coroutine_ExplodeEnd());

            if (bulletScript.bulletType == BulletTypes.Bomb_Arrow || bulletScript.bulletType == BulletTypes.StickyBomb || bulletScript.bulletType == BulletTypes.Slime)
            {
                environmentalHit = true;
            }
        }


        // Kept outside the else-if chain below, so the Default sound is checked on its own.
        if (soundOn && soundType == ExplodeSoundType.Default)
        {
            sceneController.soundScript.PlayEnemyExplode(transform.position);
        }

        // Default matches none of these branches, so at most one sound plays per blast.
        if (soundOn && soundType == ExplodeSoundType.ExplodeWithoutBlood)
        {
            sceneController.soundScript.Play_Explode(transform.position);
        }
        else if (soundOn && soundType == ExplodeSoundType.Bomb)
        {
            sceneController.soundScript.Play_Bomb_Explode(transform.position);
        }
        else if (soundOn && soundType == ExplodeSoundType.BombTarget)
        {
            sceneController.soundScript.Play_Bomb_Target_Explode(transform.position);
        }
        else if (soundOn && soundType == ExplodeSoundType.Boomer)
        {
            sceneController.soundScript.Play_EnemyBoomer_Explode(transform.position);
        }
        else if (soundOn && soundType == ExplodeSoundType.GAnomaly)
        {
            sceneController.soundScript.Play_BossGravityAnomaly_Explode(transform.position);
        }


        if (createExplodeEffect)
        {
            // For example, localScale.x = -1 gives a direction of -1, so the effect is mirrored to
            // match the parent's facing.
            int effectDirection = 1;
            if (transform.localScale.x < 0)
                effectDirection = -1;

            sceneController.objectPool.GetObj_Effect(EffectType.ExplodeEffect, effectDirection, transform.position.x, transform.position.y, -5.9f);
        }

        // The trigger is turned on only after explodePos and environmentalHit have been set.
        collExplodeTrigger.gameObject.SetActive(true);
    }

    public void ExplodeEnd_WithDelay()
    {
        StartCoroutine(Coroutine_ExplodeEnd());
    }

    IEnumerator Coroutine_ExplodeEnd()
    {
        // Waiting four physics steps leaves the trigger enabled across several FixedUpdates so
        // overlaps can register before it is switched off.
        yield return new WaitForFixedUpdate();

        yield return new WaitForFixedUpdate();

        yield return new WaitForFixedUpdate();

        yield return new WaitForFixedUpdate();

        ExplodeEnd();
    }

    /// <summary>
    /// An enemy with health above zero only has its attack state reset and is not destroyed, even
    /// when destroyMainParent is true.
    /// </summary>
    public void ExplodeEnd(bool destroyMainParent = true)
    {
        collExplodeTrigger.gameObject.SetActive(false);
        explodeActive = false;

        if (eScript != null)
        {
            eScript.anim.SetBool("explode", false);

            //if the target is preparing an attack, cancel it bc of explosion
            if (eScript.health > 0)
            {
                eScript.exploding = false;
                eScript.attackController.attackActive = false;
                eScript.anim.SetBool("attackActive", false);

                eScript.attackController.RecoverFromAttack();
                return;
            }
        }

        // A false value skips cleanup only for dead enemies, bullets and plain parents.
        if (!destroyMainParent)
            return;


        if (eScript != null)
        {
            // killed is set before Destroy(true) runs.
            eScript.killed = true;

            eScript.Destroy(true);
        }
        else if (bulletScript != null)
        {
            bulletScript.Destroy();
        }
        else if (mainParent != null)
        {
            Debug.Log("EXPLODE: MAIN PARENT DESTROYED");
            Destroy(mainParent);
        }
    }

    //used for target bombs made of RangedAttacks to not interfir with existing flows
    public void DisableChild()
    {
        // Hides both children but leaves explodeActive and any running coroutines untouched.
        srExplodeWarning.gameObject.SetActive(false);
        collExplodeTrigger.gameObject.SetActive(false);
    }
}
