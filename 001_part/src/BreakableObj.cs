/*
 * Lets a scene object be broken by the hit types enabled on it, then plays visuals, sound, shake
 * and rumble, counts achievements and drops pickups, keycards or coins. Awake registers it with
 * the scene controller; a normal break removes it again unless it is checkpoint-excluded or
 * infinitely breakable. BreakTheObj_SceneStart redraws a broken state with no feedback or drops.
 * The breakable flag stops BreakTheObj from running twice until ActivateAgain resets it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BreakableObj : MonoBehaviour
{
    [Header("Parent")]
    public GameObject mainParent;

    [Header("Shake")][Range(0f, 10f)] public float shakeAmount = 0.1f;
    [Range(0f, 1f)] public float shakeDuration = 0.1f;

    [Header("Obj Type")]
    [SerializeField] private BreakableObjType objType = BreakableObjType.Pot;
    [SerializeField] private List<ThrowablePickupType> listThrowablePickupTypes = new List<ThrowablePickupType>();

    [Header("Sound Type")]
    [Tooltip("If default, sound will generate from objType.")]
    [SerializeField] private BreakableObj_SoundType soundType;

    [Header("Breakable Condition")]
    [SerializeField] private bool breakableByExplode = false;
    [SerializeField] private bool breakableByMelee = false;
    [SerializeField] private bool breakableByBullet = false;
    [SerializeField] private bool breakableByHammer = false;
    [SerializeField] private bool breakableByHammerSmash = false;
    public bool breakableByDodge = false;
    public bool infiniteBreak = false;

    public bool checkpointExcluded = false;
    [SerializeField] private bool achievementExcluded = false;
    
    [Header("Throwable Pickup")]
    [SerializeField] private bool dropThrowablePickup = false;

    [Header("Shine")]
    [SerializeField] private Animator shineAnim = null;

    [Header("After Break")]
    [SerializeField] private bool createEffect = false;
    [Tooltip("Fill this if breakable object doesn't have any animation and only sprite change.")]
    [SerializeField] private Sprite spriteAfterBreak = null;
    
    [Header("Coin Drop")]
    [Tooltip("If yes, drop coin. If no, do not drop coin. Else, it depends on the randomization.")]
    [SerializeField] private YesNo mandatoryCoinDrop;
    [Header("Coin")]
    private float coinChance = 15f;

    [Header("Reference (Optional)")]
    [SerializeField] private SpriteRenderer sRenderer = null;
    [SerializeField] private Animator anim = null;

    [Header("Event")]
    [SerializeField] UnityEvent Event_OnBreak = null;

    /// <summary>
    /// Cleared on break; BreakTheObj returns at once while false, so overlapping triggers break the
    /// object only once.
    /// </summary>
    [HideInInspector] public bool breakable = true;
    [HideInInspector] public BoxCollider2D coll;
    private Keycard_Pocket keycardPocket = null;
    private Shake shake = null;
    /// <summary>
    /// Set from the hitter's side: -1 when the hitter is to the right, 1 otherwise; passed to the
    /// break effect as its direction.
    /// </summary>
    private int breakDirection = 1;

    private SceneController sceneController;


    private void Awake()
    {
        SetInitials();

        // Add this obj to obj_controller for save/load purpose
        sceneController.BreakableObj_Add(this);
    }

    /// <summary>
    /// Resolves the controller and missing components; the non-null controller guard makes repeat
    /// calls return immediately, so SetColl can call it even if it runs before Awake.
    /// </summary>
    private void SetInitials()
    {
        if (sceneController != null) { return; }

        // Get controller
        GameObject mainCameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCameraParent.GetComponent<SceneController>();

        if (sRenderer == null)
        {
            sRenderer = GetComponent<SpriteRenderer>();
        }

        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }

        coll = GetComponent<BoxCollider2D>();

        keycardPocket = GetComponent<Keycard_Pocket>();

        shake = GetComponent<Shake>();

        if (mainParent == null)
        {
            mainParent = transform.parent.gameObject;
        }
    }

    private void OnTriggerEnter2D(Collider2D _coll)
    {
        // With no break condition enabled, no hit can ever break this object.
        if (!breakableByMelee && !breakableByHammer && !breakableByHammerSmash && !breakableByBullet && !breakableByDodge && !breakableByExplode) { return; }

        // Each enabled condition is paired with the tags that can satisfy it; any single match is
        // enough to continue.
        bool processCondition = breakableByMelee && (_coll.gameObject.CompareTag("PlayerMelee") || _coll.gameObject.CompareTag("EnemyMelee"));
        processCondition = processCondition || ((breakableByHammerSmash || breakableByHammer) && _coll.gameObject.CompareTag("PlayerMelee"));
        processCondition = processCondition || (breakableByBullet && (_coll.gameObject.CompareTag("Bullet") || _coll.gameObject.CompareTag("EnemyBullet")));
        processCondition = processCondition || (breakableByDodge && _coll.gameObject.CompareTag("Player") && sceneController.pScript.dodgeMove);
        processCondition = processCondition || (breakableByExplode && _coll.gameObject.CompareTag("ExplodeTrigger"));

        if (!processCondition) { return; }

        // With melee breaking enabled, any melee hit counts; otherwise a player melee hit must
        // also meet the hammer flags. With both hammer flags on, a last attack of "hammer_swing"
        // passes the Contains test but fails the exact "hammer_smash" test. Bullets, dodges and
        // explosions skip this block.
        if (!breakableByMelee)
        {
            if (breakableByHammerSmash || breakableByHammer)
            {
                if (_coll.gameObject.CompareTag("PlayerMelee"))
                {
                    if (breakableByHammer && !sceneController.pScript.meleeLastAttackType.Contains("hammer"))
                    {
                        return;
                    }

                    if (breakableByHammerSmash && sceneController.pScript.meleeLastAttackType != "hammer_smash")
                    {
                        return;
                    }
                }
            }
        }

        breakDirection = _coll.transform.position.x > coll.transform.position.x ? -1 : 1;
        BreakTheObj();
    }

    // Disable or enable object penetrable option
    public void ActivateAgain()
    {
        // Restores breakability and the collider only; sprite and animation are not touched here.
        breakable = true;
        coll.enabled = true;
    }

    /// <summary>
    /// The breakable flag drops first so re-entry returns early, then the event fires and the
    /// collider turns off. TriggerOnly objects skip animation, shine, feedback and achievements but
    /// still reach the pickup, keycard and coin steps.
    /// </summary>
    public void BreakTheObj()
    {
        if (!breakable) { return; }

        breakable = false;

        Event_OnBreak.Invoke();
        
        // Disable coll
        SetColl(false);

        // Break animation
        if (objType != BreakableObjType.TriggerOnly)
        {
            if (anim != null)
            {
                anim.SetTrigger("break");
            }

            if (sRenderer != null && spriteAfterBreak != null)
            {
                sRenderer.sprite = spriteAfterBreak;
            }

            // Shine effect
            if (shineAnim != null)
            {
                shineAnim.gameObject.SetActive(false);
            }

            // Visual and sound feedback
            BreakFeedback();

            // Achievement
            if (!achievementExcluded)
            {
                // Glass objects advance the glass counter by one; every other type advances the
                // general break counter.
                if (objType == BreakableObjType.Glass)
                {
                    AchievementManager.Achievement_CachedProgress_Increase(AchievementID.BreakGlasses, AchievementID.BreakGlasses_Progress, AchievementID.BreakGlasses_ProgressGoal, 1);
                }
                else
                {
                    AchievementManager.Achievement_CachedProgress_Increase(AchievementID.BreakObj, AchievementID.BreakObj_Progress, AchievementID.BreakObj_ProgressGoal, 1);
                }
            }
        }

        // Throwable Pickup
        if (dropThrowablePickup && listThrowablePickupTypes.Count > 0)
        {
            // Integer Random.Range excludes its maximum, so any list index can be picked and none
            // lies out of range.
            ThrowablePickupType randomThrowablePickup = listThrowablePickupTypes[Random.Range(0, listThrowablePickupTypes.Count)];

            sceneController.objectPool.GetObj_Pickup(PickupTypes.ThrowableObj, transform.position).GetComponentInChildren<Pickup>().ThrowableObj_SetObj(randomThrowablePickup);
        }

        // Keycard drop
        if (keycardPocket != null)
        {
            keycardPocket.DropKeycards();
        }

        // Coin
        Coin_CalculateChance();

        // Infinite breakable
        if (infiniteBreak)
        {
            // Returns before the removal step, so an infinitely breakable object stays on the
            // controller's list.
            ActivateAgain();
            return;
        }

        // Remove this obj from obj_controller for save/load purpose
        if (!checkpointExcluded)
        {
            sceneController.BreakableObj_Remove(this);
        }
    }

    /// <summary>
    /// Puts the object straight into its broken look on scene start: no breakable or TriggerOnly
    /// check, and no feedback, achievements, drops or controller removal; the animator gets
    /// "break_instant" instead of "break".
    /// </summary>
    public void BreakTheObj_SceneStart()
    {
        breakable = false;
        SetColl(false);

        Event_OnBreak.Invoke();

        // Break animation
        if (anim != null)
        {
            anim.SetTrigger("break_instant");
        }

        if (sRenderer != null && spriteAfterBreak != null)
        {
            sRenderer.sprite = spriteAfterBreak;
        }
    }

    public void BreakFeedback()
    {
        // TriggerOnly objects give no feedback even when this is called directly.
        if (objType == BreakableObjType.TriggerOnly) { return; }

        // Shake
        if (shakeDuration > 0f && shakeAmount > 0f)
        {
            // Screenshake
            sceneController.camShakeScript.ShakeIt(shakeDuration, shakeAmount);
            // The local shake needs a Shake component with an assigned shakingTransform, and like
            // the camera shake only runs when both shake values are above zero.
            if (shake != null && shake.shakingTransform != null)
            {
                shake.ShakeIt();
            }
        }

        // Sound
        if (soundType != BreakableObj_SoundType.NoSound)
        {
            // Default chooses the sound from objType; any other non-silent value is passed through
            // as the sound choice.
            if (soundType == BreakableObj_SoundType.Default)
            {
                sceneController.soundScript.Play_BreakableObj_Break(objType, transform.position);
            }
            else
            {
                sceneController.soundScript.Play_BreakableObj_Break(soundType, transform.position);
            }
        }

        // Rumble
        Singleton<RumbleController>.Instance.Rumble_Pulse(0.35f, 0.6f, 0.05f);

        // Effect
        if (createEffect)
        {
            // Spawned at the object's position with z -5.8, facing set by breakDirection.
            sceneController.objectPool.GetObj_Effect(EffectType.BreakObj, breakDirection, transform.position.x, transform.position.y, -5.8f);
        }
    }

    /// <summary>
    /// An explicit No, a non-Pot type or a controller ban each stop the drop; Yes skips the roll.
    /// Otherwise an integer roll from 0 to 100 must be at most 15, so 16 of 101 outcomes drop a
    /// coin, about 15.8%.
    /// </summary>
    public void Coin_CalculateChance()
    {
        if (mandatoryCoinDrop == YesNo.No) { return; }

        // If type is not pot, return
        if (objType != BreakableObjType.Pot) { return; }

        // If coin drop is forbidden, return
        if (!sceneController.coinDropAllowed) { return; }

        // If mandatorydrop is not mandatory and random condition is not suitable, return
        if (mandatoryCoinDrop != YesNo.Yes && Random.Range(0, 101) > coinChance) { return; }

        // Otherwise, drop coin
        Coin_Give();
    }

    public void Coin_Give()
    {
        sceneController.coinController.Coin_Increase(gameObject);
    }

    public void SetColl(bool state)
    {
        SetInitials();

        coll.enabled = state;
    }
}
