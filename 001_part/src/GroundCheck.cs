/*
 * Trigger-based ground sensor for either the player or an enemy, chosen by the player flag.
 * Entering a trigger tagged Wall, Box, Door or Table sets grounded and records the object in
 * groundList; for the player only when standing above the ground's top, and that landing updates
 * the controller, sprite and hit recovery. For enemies, landing compares the y velocity cached in
 * Update with velocityDeadLimit to kill or damage them, and a slow loop refreshes the edge range
 * of groundObj. Exiting removes the object, and grounded clears once the list is empty; wall
 * elevators are told who enters and leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GroundCheck : MonoBehaviour
{
    public bool player;
    public bool fallDamageActive;
    [SerializeField]
    [Range(0f, 1f)]
    private float fallDamageByUnit;
    [SerializeField]
    private Vector2 velocityDeadLimit;

    [HideInInspector]
    public GameObject groundObj;
    [HideInInspector]
    public SpriteRenderer groundObjSpriteRenderer;
    [HideInInspector]
    public string groundObjName;
    [HideInInspector]
    public float groundLeftX, groundRightX;
    [HideInInspector]
    public float yVelocity;

    /// <summary>
    /// Used as a set of touching grounds: Contains checks keep a collider from being listed twice,
    /// and its count decides when grounded clears.
    /// </summary>
    ArrayList groundList;
    [HideInInspector]
    public bool grounded;
    SceneController sceneScript;

    Player pScript;
    CharacterController2D cController;

    Enemy eScript;
    Rigidbody2D rBody;

   



    void Awake()
    {
        GameObject sceneObject = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = sceneObject.GetComponent<SceneController>();

        groundList = new ArrayList();

        rBody = GetComponentInParent<Rigidbody2D>();

        if (player)
        {
            pScript = GetComponentInParent<Player>();
            cController = GetComponentInParent<CharacterController2D>();
        }
        else
        {
            eScript = GetComponentInParent<Enemy>();
            // Only enemies run the edge refresh, every 0.5 s.
            StartCoroutine(UpdateSlow(0.5f));
        }
    }

    void Update()
    {
        if (player)
            return;

        // Enemies cache velocity every frame, so the fall check on contact reads the value from
        // the last Update before the trigger fired.
        yVelocity = rBody.velocity.y;
    }


    IEnumerator UpdateSlow(float time)
    {
        while (true)
        {
            yield return new WaitForSeconds(time);

            if (groundObj != null)
            {
                // Edges are inset 2 units from the sprite's half width: a ground at x 10 with
                // extents.x 6 gives left 6 and right 14.
                float extensionDist = groundObjSpriteRenderer.bounds.extents.x;

                groundLeftX = groundObj.transform.position.x - extensionDist + 2;
                groundRightX = groundObj.transform.position.x + extensionDist - 2;
            }
        }
    }

    public bool CheckGround(GameObject obj)
    {
        return groundList.Contains(obj);
    }

    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.CompareTag("Wall") || _coll.gameObject.CompareTag("Box") || _coll.gameObject.CompareTag("Door") || _coll.gameObject.CompareTag("Table"))
        {
            if (player)
            {
                // The player only lands when above the ground's top: the object's y, or
                // GetGroundPosY when it has a Ground component; touching from below or the side
                // does not list the object.
                float yPos = _coll.gameObject.transform.position.y;
                Ground gScript = _coll.gameObject.GetComponent<Ground>();

                if (gScript != null)
                {
                    yPos = gScript.GetGroundPosY();
                }

                if (pScript.transform.position.y > yPos)
                {
                    // Landing work runs only on the change from airborne to grounded; further
                    // grounds touched while grounded are just listed.
                    if (!cController.m_Grounded)
                    {
                        cController.SetGrounded(true);

                        pScript.refConnection.objGroundPosY = transform.position.y;
                        pScript.sRenderer.sprite = pScript.playerSprite;

                        if (!pScript.flyingToDeath && !pScript.dodgeMove)
                            pScript.collUp.enabled = true;

                        if (pScript.hammerSmash)
                        {
                            float shakeAmount = 0.1f;

                            pScript.pAnim.CamShake_Hammer(Vector2.down, shakeAmount);
                            pScript.HammerSmashHitGround();
                        }
                    }

                    if (!groundList.Contains(_coll.gameObject))
                        groundList.Add(_coll.gameObject);

                    if (pScript.beingHit)
                    {
                        pScript.RecoverFromHit();

                        pScript.rBody.velocity = new Vector2(0, pScript.rBody.velocity.y);
                    }
                }
            }
            else if (fallDamageActive)
            {
                // Falling speeds are negative. Below velocityDeadLimit.y the enemy dies outright,
                // otherwise below .x it takes damage, so .y must be the lower limit for the damage
                // branch to be reachable. With limits (-10, -20) swapped to (-20, -10)... with .x
                // -10, .y -20 and fallDamageByUnit 0.5, yVelocity -15 deals 7.5 before shields and
                // -25 kills.
                if (yVelocity < velocityDeadLimit.y)
                {
                    eScript.deathByFalling = true;
                    eScript.Destroy(false);
                    sceneScript.comboController.ComboIncrease(ComboType.EnvironmentalKill, 0f);

                    AchievementManager.Achievement_CachedProgress_Increase(AchievementID.EnvironmentalKill, AchievementID.EnvironmentalKill_Progress, AchievementID.EnvironmentalKill_ProgressGoal, 1);
                }
                else if (yVelocity < velocityDeadLimit.x)
                {
                    float damage = yVelocity * -1 * fallDamageByUnit;
                    damage = eScript.eShield.GetAfterShieldDamage(damage);
                    eScript.TakeDamage(damage, true);

                    // The achievement counts only when the fall damage took health to zero or
                    // below.
                    if (eScript.health <= 0)
                        AchievementManager.Achievement_CachedProgress_Increase(AchievementID.EnvironmentalKill, AchievementID.EnvironmentalKill_Progress, AchievementID.EnvironmentalKill_ProgressGoal, 1);
                }
            }

            if (_coll.gameObject.CompareTag("Wall"))
            {
                Elevator eleScript = _coll.GetComponent<Elevator>();
                if (eleScript != null)
                {
                    if (player)
                    {
                        eleScript.AddToList(pScript.gameObject);
                    }
                    else
                    {
                        eleScript.AddToList(eScript.gameObject);
                    }
                }
            }

            if (!player && !groundList.Contains(_coll.gameObject))
                groundList.Add(_coll.gameObject);

            // Set for any of the four tags, even when the player's height test failed and nothing
            // was listed.
            grounded = true;
            if (eScript != null)
            {
                eScript.onNaturalFly = false;
            }
        }
    }

    protected void OnTriggerExit2D(Collider2D _coll)
    {
        // The exit check uses the same four tags as entry.
        if (_coll.gameObject.tag == "Wall" || _coll.gameObject.tag == "Box" || _coll.gameObject.tag == "Door" || _coll.gameObject.tag == "Table")
        {
            if (groundList.Contains(_coll.gameObject))
                groundList.Remove(_coll.gameObject);


            // Overlapping two platforms and leaving one keeps the player grounded, since the other
            // is still listed.
            if (player && groundList.Count <= 0)
            {
                cController.SetGrounded(false);
            }

            if (_coll.gameObject.CompareTag("Wall"))
            {
                Elevator eleScript = _coll.GetComponent<Elevator>();
                if (eleScript != null)
                {
                    if (player)
                    {
                        eleScript.RemoveFromList(pScript.gameObject);
                    }
                    else
                    {
                        eleScript.RemoveFromList(eScript.gameObject);
                    }
                }
            }

            // A player contact that was never listed still reaches this line, so leaving it clears
            // grounded when the list is empty.
            if(groundList.Count <= 0)
                grounded = false;
        }
    }
}
