/*
 * Moves and turns a 2D platformer character for its Player component. Move smooths horizontal
 * velocity toward the input and slows it while crouching. It also applies a jump force that it
 * multiplies by a factor between 0 and 1 after each jump call. After a jump it holds upward speed
 * at a value that drops each call. Turning waits 0.05 seconds in a single flip coroutine; Flip
 * then negates scale x, flips the player canvas and shifts the camera offset. SetGrounded resets
 * the air-use flags and fires landing and melee effects on each change of state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class CharacterController2D : MonoBehaviour
{
	public float m_JumpForce;
	public float m_Jump2Force;
    [Range(0, 1)] [SerializeField] private float m_JumpForceIncreaseOverTime;
    [Range(0, 1)] [SerializeField] private float m_JumpForceIncreaseOverTime_Falling;
	[SerializeField] private bool m_AirControl;	
    [Range(0, 1)] [SerializeField] private float m_CrouchSpeed = .36f;	
    [Range(0, .3f)] public float m_MovementSmoothing = .05f;
	public LayerMask m_WhatIsGround;
	public Transform m_GroundCheck;							
	public BoxCollider2D m_CeilingCheck;
    [HideInInspector] public Collider2D m_CrouchDisableCollider;
    public float afterJumpVelocityFix;
    [HideInInspector] public float k_CeilingRadius = .01f; 
    const float k_GroundedRadius = .2f; 
    [HideInInspector] public bool m_Grounded;    
    private Rigidbody2D m_Rigidbody2D;
    /// <summary>
    /// SmoothDamp state carried from one Move call to the next.
    /// </summary>
    [HideInInspector] public Vector3 m_Velocity = Vector3.zero;
    /// <summary>
    /// Move only ever multiplies this value; nothing in this class sets it back.
    /// </summary>
    [HideInInspector] public float m_JumpForceCur;
    [HideInInspector] public bool afterJump;
    [HideInInspector] public float afterJumpVelocity;
    [HideInInspector] public bool launchedFromPlatform;

    //Events
    [Header("Events")]
    [Space]
    public UnityEvent OnLandEvent;
    [Serializable]
    public class BoolEvent : UnityEvent<bool> { }
    public BoolEvent OnCrouchEvent;
    bool m_wasCrouching = false;

    Coroutine coroutineFlip;
    Player pScript;

    #region Initials

    private void Awake()
    {        
        m_Rigidbody2D = GetComponent<Rigidbody2D>();
        pScript = GetComponent<Player>();

        if (OnLandEvent == null)
            OnLandEvent = new UnityEvent();

        if (OnCrouchEvent == null)
            OnCrouchEvent = new BoolEvent();
    }

    #endregion

    #region Movement

    public bool IsFacingRight()
    {
        // While a flip is pending this always reports right. Otherwise, only a non-negative scale
        // x counts as facing right.
        if (transform.localScale.x >= 0 || transform.localScale.x < 0 && coroutineFlip != null)
        {
            return true;
        }
        return false;
    }

    public bool Dodge_OverlappingObstacleOnUp()
    {
        if (pScript.pSide.IsRunningToObstacle())
        {
            return false;
        }

        // Counts any solid collider on the ground layers that overlaps the ceiling-check box,
        // centred on its transform. Trigger colliders do not count, and neither do colliders whose
        // collision with the player collider is ignored.
        Collider2D[] collCD = Physics2D.OverlapBoxAll(m_CeilingCheck.transform.position, m_CeilingCheck.size, 0, m_WhatIsGround);
        for(int i = 0; i < collCD.Length; i++)
        {
            if(collCD[i] != null)
            {
                if (!collCD[i].isTrigger)
                {
                    if (!Physics2D.GetIgnoreCollision(pScript.coll, collCD[i]))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private void SetGrounded_True() {
        SetGrounded(true);
    }
    public void SetGrounded(bool state) {
        // Returns early when nothing changes, so landing and melee effects run once per
        // transition.
        if (m_Grounded == state) {
            return;
        }
        m_Grounded = state;

        // If landing happens within the 0.1 s no-contact window after a launch,
        // launchedFromPlatform stays set.
        if (state && pScript.coroutine_noContactOnLaunch == null) {
            launchedFromPlatform = false;
        }
        if (state) {
            pScript.dodgeAirUsed = false;
            pScript.meleeAirUsed = false;
            OnLandEvent.Invoke();
        }
        // The melee range box is enabled on the ground and disabled in the air.
        pScript.meleeRange.BoxCollider_Toggle(state);

        // Landing during a cancellable jump melee ends that attack and starts a ground melee.
        if (state && pScript.meleeAttackType == "melee_jump" && pScript.meleeAttack && pScript.allowCancel) {
            pScript.Coroutine_Fire_SetBool(false);
            pScript.pAnim.AttackDisable();
            pScript.Melee(MeleeAttackType.Melee);
        }
    }

    public void Move(float move, bool crouch, bool jump, bool fallFromJump = false)
	{
        // Without air control, horizontal input and crouch are ignored while airborne, but the
        // jump handling below still runs.
        if (m_Grounded || m_AirControl)
        {
            if (crouch)
            {
                if(!m_wasCrouching)
                {
                    m_wasCrouching = true;
                }

                move *= m_CrouchSpeed;

                if (m_CrouchDisableCollider != null)
					m_CrouchDisableCollider.enabled = false;
			} else
			{
				if (m_CrouchDisableCollider != null)
					m_CrouchDisableCollider.enabled = true;
                if (m_wasCrouching)
                {
                    m_wasCrouching = false;
                }
            }

            // Input is scaled by 10 to get the target x velocity, and y is kept. Example: move 1
            // while crouching with m_CrouchSpeed 0.36 gives a target of 3.6.
            Vector3 targetVelocity = new Vector2(move * 10f, m_Rigidbody2D.velocity.y);
            m_Rigidbody2D.velocity = Vector3.SmoothDamp(m_Rigidbody2D.velocity, targetVelocity, ref m_Velocity, m_MovementSmoothing);

            if (pScript.allowCancel)
            {
                // Turning through Move only happens when the player allows cancel, and it goes
                // through the delayed flip.
                if (move > 0 && !IsFacingRight() || move < 0 && IsFacingRight())
                {
                    FlipStart();
                }
            }
        }

        if (jump)
        {
            // Example: a jump force of 400 with a factor of 0.9 pushes with 400 now and 360 on the
            // next jump call. The falling factor is used instead when fallFromJump is set.
            m_Rigidbody2D.AddForce(new Vector2(0, m_JumpForceCur));
            if (fallFromJump) {
                m_JumpForceCur *= m_JumpForceIncreaseOverTime_Falling;
            }
            else {
                m_JumpForceCur *= m_JumpForceIncreaseOverTime;
            }
            // Each jump call resets the post-jump speed to afterJumpVelocityFix.
            afterJumpVelocity = afterJumpVelocityFix;
        }
        else
        {
            if (!m_Grounded)
            {
                // While rising without jump input, y velocity is set to afterJumpVelocity, which
                // then drops by 1. Once falling, the value is cleared. Example: a fix of 3 gives y
                // speeds of 3, 2 and 1 on the next calls.
                if (m_Rigidbody2D.velocity.y > 0)
                {
                    if(afterJumpVelocity > 0)
                    {
                        m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, afterJumpVelocity);
                        afterJumpVelocity -= 1f;
                    }                  
                }
                else
                {
                    afterJumpVelocity = 0;
                }
            }
        }
	}

    bool IsFlipNeeded(float horizontalMove)
    {

        if(horizontalMove > 0 && !IsFacingRight() || horizontalMove < 0 && IsFacingRight())
        {
            return true;
        }

        return false;
    }

    public void CheckFlipByControl(float horizontalMove)
    {
        if (!IsFlipNeeded(horizontalMove))
        {
            return;
        }

        FlipStart();
    }

    public void FlipStart()
    {
        // Ignores calls while a flip is pending, so repeated input queues only one turn.
        if (coroutineFlip != null)
        {
            return;
        }

        // Zeroes the player's current run speed as the turn starts.
        pScript.runSpeedCur = 0f;

        coroutineFlip = StartCoroutine(Coroutine_Flip());
    }

    /// <summary>
    /// A call made while a flip is pending cancels that flip instead, so two quick calls leave the
    /// facing unchanged.
    /// </summary>
    public void FlipStart_WithStackCancel()
    {
        if (coroutineFlip != null)
        {
            Coroutine_Flip_Stop();
        }
        else
        {
            FlipStart();
        }
    }

    IEnumerator Coroutine_Flip()
    {
        yield return new WaitForSeconds(0.05f);
        Flip();
        coroutineFlip = null;
    }

    void Coroutine_Flip_Stop()
    {
        if(coroutineFlip == null)
        {
            return;
        }

        StopCoroutine(coroutineFlip);
        coroutineFlip = null;
    }
    void Flip()
    {
        // Flip can also be called directly, so it first drops any pending delayed flip to avoid
        // turning twice.
        Coroutine_Flip_Stop();

        pScript.runSpeedCur = 0f;

        Vector3 theScale = transform.localScale;

        theScale.x *= -1;
        transform.localScale = theScale;

        //Camera work
        float sideMod = 1;
        // sideMod is -1 after turning to face left and 1 after turning to face right, and the
        // camera offset follows it.
        if(theScale.x < 0)
        {
            sideMod *= -1;
        }

        pScript.pCanvas.Flip();

        pScript.sceneController.camScript.UpdateOffset(sideMod);
    }

    /// <summary>
    /// Cancels a pending flip. If the input still points against the facing from scale alone, the
    /// character turns at once with no delay.
    /// </summary>
    public void CheckForInstantFlip(float horizontalMove)
    {
        if(coroutineFlip != null)
        {
            Coroutine_Flip_Stop();
        }

        if (IsFlipNeeded(horizontalMove))
        {
            Flip();
        }            
    }

    /// <summary>
    /// Starts a delayed turn unless the character is already facing left; a pending flip counts as
    /// facing right here.
    /// </summary>
    public void TurnLeftt()
    {
        if (IsFacingRight())
        {
            FlipStart();
        }
    }

    public void TurnRight()
    {
        if (!IsFacingRight())
        {
            FlipStart();
        }
    }

    #endregion
}
