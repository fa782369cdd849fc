/*
 * Holds the serializable settings for one enemy attack: its id, damage, combo follow-ups, dodge
 * options, ranges, timings, hitbox, stun immunity, jump-attack curves, shake and a pre-attack
 * event. It also runs its own cooldown timer on the SceneController singleton, because the class
 * itself has no coroutine host.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemyAttackDetail
{
    public string attackID;
    public AttackType attackType;
    public bool disable;

    [Header("Damage Detail")]
    public int meleeDamage;
    public bool blockableMelee;
    [Tooltip("Set cooldown after using this attack. Enemy doesn't use this attack until cooldown ends. 0 means no cooldown.")]
    public float cooldown;

    [Header("Combo")]
    [Tooltip("If true, attack is part of another combo. Can't work on its own or act like start of a combo.")]
    public bool isComboFollowUp;
    public List<EnemyComboDetail> comboList;

    [Header("Dodge")]
    public bool canDodgeBack;
    public bool canDodgeForward;
    [Range(0, 100)] public float dodgeRandomValue;

    [Header("Range")]
    public Vector2 attackRange;
    /// <summary>
    /// Defaults to three units below through three units above.
    /// </summary>
    public Vector2 attackRangeY = new Vector2(-3, 3);
    [HideInInspector] public float attackRangeCur;
    public float attackMinRange;

    [Header("Timing")]
    public Vector2 attackPreparationTime;
    [Range(0, 5)] public float attackPreparationAnimMultiplier;
    public Vector2 attackRecoverTime;

    [Header("Hit Box")]
    public bool overrideCollScale;
    public Melee.ColliderScale collScale;

    [Header("Stun")]
    [Tooltip("Enemy won't take any stun damage while attack is active.")]
    public bool immuneToStun;

    [Header("Jump Attack Detail")]
    public AnimationCurve animCurve_JumpAttackPosX;
    public AnimationCurve animCurve_JumpAttackPosY;
    [Range(0f, 1)] public float animDistanceSpeedDecreaseMultiplier;
    [Range(0f, 10f)] public float animMinDuration;
    [Range(0, 10f)] public float animMaxDuration = 10f;
    public bool dontStopAtWall;
    public bool useEscapePos;
    public List<AnimationTimedEvent> listJumpAnimEvents;
    public float distanceMultiplier = 1;

    [Header("Custom Shake Detail")]
    [Range(0, 0.1f)] public float customShakeAmount;
    [Range(0, 1f)] public float customShakeDuration;
    public Vector2 customShakeDirection;

    [Header("Custom Events")]
    public UnityEngine.Events.UnityEvent eventBeforeAttack;

    Coroutine coroutine_cooldown;
    SceneController sceneController;

    /// <summary>
    /// True only while the timer coroutine's handle is set.
    /// </summary>
    public bool InCooldown()
    {
        return coroutine_cooldown != null;
    }

    /// <summary>
    /// A cooldown of 0 or less starts no timer, so InCooldown stays false. A second call restarts
    /// the timer, so the cooldown always counts from the latest call.
    /// </summary>
    public void CooldownStart()
    {
        if (cooldown <= 0)
        {
            return;
        }

        if (sceneController == null)
        {
            // Fetched lazily and cached on the first call that needs a timer.
            sceneController = SceneController.Instance;
        }

        if (InCooldown())
        {
            sceneController.StopCoroutine(coroutine_cooldown);
        }
        coroutine_cooldown = sceneController.StartCoroutine(StartCoroutine_Timer());
    }

    IEnumerator StartCoroutine_Timer()
    {
        yield return new WaitForSeconds(cooldown);
        // Clearing the handle is what ends the cooldown for InCooldown.
        coroutine_cooldown = null;
    }

    [System.Serializable]
    public class AnimationTimedEvent
    {
        [Tooltip("Set between 0-1.")]
        public Vector2 timeRange;
        public UnityEngine.Events.UnityEvent customEvent;
        [HideInInspector] public bool triggered;

        public AnimationTimedEvent()
        {

        }

        /// <summary>
        /// Copies the time range and the event reference; triggered starts at its default of false.
        /// </summary>
        public AnimationTimedEvent(AnimationTimedEvent instance)
        {
            timeRange = instance.timeRange;
            customEvent = instance.customEvent;
        }
    }
}
