/*
 * Drives a boss hand that travels along its local x axis each physics step, easing its speed
 * toward speedDefault and stopping once world x reaches maxPosXLimit. Its trigger damages the
 * player, destroys enemies and breaks breakable objects. A chain wall is handled differently: the
 * hand removes it, plays the hit animation, restarts the countdown to the dash animation, slows
 * down, shakes the camera, spawns an explosion effect and loses health. At zero health the hand
 * stops, either escapes or hides, invokes the death event and, after optional staggered
 * explosions, deactivates itself. The health slider is set up on enable and updated on each health
 * change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HandOfBoss : MonoBehaviour
{
    [Header("Health")]
    [SerializeField] float healthMax;
    /// <summary>
    /// The starting value comes from the inspector rather than from healthMax, and only chain-wall
    /// hits lower it.
    /// </summary>
    [SerializeField] float healthCur;

    /// <summary>
    /// A value of zero turns off health loss entirely, as does a healthMax of 0.
    /// </summary>
    [SerializeField][Range(0f, 50f)] float healthDecreaseOnHit;

    [Header("Speed")]
    [SerializeField][Range(0f, 20f)] float speedDefault;

    /// <summary>
    /// Added or subtracted once per FixedUpdate, so the ramp time depends on the fixed timestep:
    /// going from 0 to a speedDefault of 10 at 0.5 takes 20 steps.
    /// </summary>
    [SerializeField][Range(0f, 2f)] float acceleration;

    [Tooltip("Decrease current speed by this percentage of speedDefault on hit.")]
    [SerializeField][Range(0f, 100f)] float percentageDecreaseOnHit;

    /// <summary>
    /// Compared with world x, while movement follows local right; 0 means no limit.
    /// </summary>
    [Header("Limit")]
    [Tooltip("Hand will stop, if it's reaches this pos x limit.")]
    [SerializeField] float maxPosXLimit;

    [Header("Time")]
    [SerializeField][Range(0f, 20f)] float toDashTime;
    /// <summary>
    /// Whole-second countdown shared with ToAnim_Dash, which resets it to restart a countdown that
    /// is already running.
    /// </summary>
    float toDashTimeCur;

    /// <summary>
    /// Collisions between bColl and these colliders are ignored once, in Awake.
    /// </summary>
    [Header("Collider Ignore")]
    [SerializeField] List<BoxCollider2D> listCollToIgnore;
    [SerializeField] List<CapsuleCollider2D> listCollToIgnore_Capsule;

    [Header("Component")]
    [SerializeField] GameObject mainHolder;
    [SerializeField] Animator anim;

    [SerializeField] List<GameObject> listExplodeObj;

    /// <summary>
    /// These two fields are private and not serialized, so they keep their initializer values
    /// despite the Header and Range attributes.
    /// </summary>
    [Header("Feedback")]
    [Range(0, 10)] float break_shakeAmount = 0.1f;

    [Range(0, 1)] float break_shakeDuration = 0.1f;

    [Header("Reference")]
    [SerializeField] UIBossHealth uiBossHealth;

    [Header("After Death")]
    [SerializeField] bool afterDeath_Explode;
    [SerializeField] bool afterDeath_Escape;

    [Header("Event")]
    [SerializeField] UnityEvent event_OnDeath;

    /// <summary>
    /// Set only by the position limit; once true, FixedUpdate does nothing and a finishing
    /// countdown does not start the dash animation.
    /// </summary>
    bool stop;
    float speedCur;
    Coroutine coroutine_toDash;
    BoxCollider2D bColl;
    SceneController sceneController;




    void Awake()
    {
        // Fails if no object carries the MainCameraParent tag; the scene controller supplies the
        // player, sound, camera shake and object pool used later.
        GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCamera.GetComponent<SceneController>();
        bColl = GetComponent<BoxCollider2D>();

        foreach (BoxCollider2D coll in listCollToIgnore)
        {
            Physics2D.IgnoreCollision(bColl, coll, true);
        }
        foreach (CapsuleCollider2D coll in listCollToIgnore_Capsule)
        {
            Physics2D.IgnoreCollision(bColl, coll, true);
        }
    }
    void OnEnable()
    {
        if (uiBossHealth != null)
        {
            uiBossHealth.Slider_SetInitialValues(healthMax);
            uiBossHealth.Slider_SetCurrentValue(healthCur);
            uiBossHealth.gameObject.SetActive(true);
        }
    }




    void FixedUpdate()
    {
        if (stop)
            return;

        // Return, if max pos x limit reached
        if (maxPosXLimit != 0 && transform.position.x >= maxPosXLimit)
        {
            // Speeds, the dash animation and the countdown are all cleared before stop latches, so
            // nothing resumes afterwards.
            speedCur = 0;
            speedDefault = 0;

            anim.SetBool("dash", false);
            if (coroutine_toDash != null)
            {
                StopCoroutine(coroutine_toDash);
                coroutine_toDash = null;
            }
            stop = true;
            return;
        }

        // Increase movement speed
        if (speedCur < speedDefault)
        {
            // With speedCur 7, speedDefault 10 and acceleration 0.5, the next step gives 7.5; the
            // clamp prevents overshoot when acceleration does not divide the gap evenly.
            speedCur += acceleration;
            if (speedCur > speedDefault)
                speedCur = speedDefault;
        }
        // ...... decrease
        else if (speedCur > speedDefault)
        {
            speedCur -= acceleration;
            if (speedCur < speedDefault)
                speedCur = speedDefault;
        }

        // Move
        if (speedCur != 0)
        {
            // Translate defaults to local space, so the hand moves along its own right axis at
            // speedCur units per second.
            Vector2 addPos = Vector2.right * speedCur * Time.fixedDeltaTime;
            transform.Translate(addPos);
        }
    }




    IEnumerator Coroutine_ToDash()
    {
        // The loop counts whole seconds: toDashTime 2.5 goes 2.5, 1.5, 0.5, -0.5 and so waits 3
        // seconds, while 0 skips straight to the dash.
        toDashTimeCur = toDashTime;
        while (toDashTimeCur > 0)
        {
            yield return new WaitForSeconds(1f);
            toDashTimeCur--;
        }

        // Activate anim - dash
        if (!stop)
            ToAnim_Dash();

        coroutine_toDash = null;
    }

    /// <summary>
    /// Passing true turns the dash animation on and ends any countdown. Passing false turns it off
    /// and restarts the countdown, reusing a running coroutine by resetting the shared counter
    /// rather than starting a second one.
    /// </summary>
    void ToAnim_Dash(bool state = true)
    {
        anim.SetBool("dash", state);
        if (state)
        {
            if (coroutine_toDash != null)
            {
                StopCoroutine(coroutine_toDash);
                coroutine_toDash = null;
            }
        }
        else
        {
            toDashTimeCur = toDashTime;
            if (coroutine_toDash == null)
                coroutine_toDash = StartCoroutine(Coroutine_ToDash());
        }
    }




    void HealthDecrease()
    {
        // This function only works, if max health is assigned.
        if (healthMax <= 0)
            return;

        // If health decrease is not assigned, return
        if (healthDecreaseOnHit <= 0)
            return;



        // Example: healthCur 100 with 25 per hit reaches 0 on the fourth chain hit.
        healthCur -= healthDecreaseOnHit;

        // Set health to 0, if it's lesser than 0
        if (healthCur <= 0)
        {
            // Zeroing speedDefault as well keeps FixedUpdate from accelerating the hand again, and
            // disabling bColl stops further trigger hits through it.
            healthCur = 0;
            speedCur = 0;
            speedDefault = 0;
            bColl.enabled = false;

            if (afterDeath_Escape)
                anim.SetTrigger("escape");
            else
                mainHolder.SetActive(false);
            StartCoroutine(Coroutine_AfterDeath());

            event_OnDeath?.Invoke();
        }

        // Update current health UI if it's assigned
        if (uiBossHealth != null)
            uiBossHealth.Slider_SetCurrentValue(healthCur);
    }

    IEnumerator Coroutine_AfterDeath()
    {
        // Every 0.1 s one remaining object is picked at random and removed, so five objects take
        // 0.5 s. Unparenting keeps each object active after this object is deactivated below. The
        // list is consumed, so a later run would have nothing to explode.
        if (afterDeath_Explode)
        {
            while (listExplodeObj.Count > 0)
            {
                yield return new WaitForSeconds(0.1f);
                int rndExplode = Random.Range(0, listExplodeObj.Count);
                GameObject explodeObj = listExplodeObj[rndExplode];
                listExplodeObj.RemoveAt(rndExplode);

                sceneController.soundScript.PlayEnemyExplode(explodeObj.transform.position);
                explodeObj.transform.SetParent(null);
                explodeObj.SetActive(true);
            }
        }
        else
        {
            yield return new WaitForSeconds(1f);
        }

        gameObject.SetActive(false);
    }




    void OnTriggerEnter2D(Collider2D coll)
    {
        // Chain
        if (coll.gameObject.layer == 15)
        {
            if (!coll.gameObject.CompareTag("Wall"))
                return;

            if (coll.gameObject.name.Contains("Border"))
                return;

            // If the player is parented to this chain, the player is detached and the collider is
            // disabled at once, and the chain object is deactivated a frame later; other chains
            // are deactivated immediately.
            if (sceneController.pScript.transform.parent == coll.transform)
            {
                sceneController.pScript.ParentSet_ToNull();
                coll.enabled = false;

                StartCoroutine(Coroutine_DisableObj(coll));
            }
            else
            {
                coll.gameObject.SetActive(false);
            }

            anim.SetTrigger("hit");
            ToAnim_Dash(false);
        }
        // Player
        else if (coll.gameObject.layer == (int)LayerList.playerLayer)
        {
            if (!coll.gameObject.CompareTag("Player"))
                return;

            // Zeroing speedDefault keeps the hand from accelerating back. stop is not set, though,
            // so FixedUpdate keeps running and the countdown restarted here can still switch the
            // dash animation on.
            speedCur = 0;
            speedDefault = 0;

            ToAnim_Dash(false);
            sceneController.pScript.Damage(10000, DamageType.Default);
            return;
        }
        // Enemy
        else if (coll.gameObject.layer == (int)LayerList.enemyLayer)
        {
            if (!coll.gameObject.CompareTag("Enemy"))
                return;

            Enemy _enemy = coll.GetComponent<Enemy>();
            if (_enemy == null)
                return;

            _enemy.Destroy(false, false);
            return;
        }
        // Breakable Obj
        else if (coll.gameObject.layer == 10)
        {
            if (!coll.gameObject.CompareTag("BreakableObj"))
                return;

            coll.GetComponent<BreakableObj>().BreakTheObj();
            return;
        }
        else
        {
            return;
        }



        // Shake screen
        sceneController.camShakeScript.ShakeIt(break_shakeDuration, break_shakeAmount, Vector2.zero);

        // Play sound effect
        sceneController.soundScript.Play_Explode(coll.transform.position);

        // Get obj
        sceneController.objectPool.GetObj_Effect(EffectType.ExplodeEffect,
            1, coll.transform.position.x, coll.transform.position.y, -5.9f);



        // Decrease current speed
        speedCur = Mathf.Max(0f, speedCur - speedDefault * percentageDecreaseOnHit / 100);

        // Only chain hits get this far, after the shake, sound, effect and slowdown above; every
        // other branch returns earlier. For example, speedDefault 10 at 30 percent takes speedCur
        // from 10 to 7, never below 0. Ignoring this collider from now on keeps the same chain
        // from costing health twice.
        Physics2D.IgnoreCollision(bColl, coll, true);
        HealthDecrease();
    }
    IEnumerator Coroutine_DisableObj(Collider2D coll)
    {
        yield return null;
        coll.gameObject.SetActive(false);
    }
}
