/*
 * Keeps a fast-moving 2D object from passing through colliders by casting a ray each frame from
 * the last recorded point to the current one. Awake derives a distance threshold from the smaller
 * box extent. Update and OnEnable call CheckCollide, which raycasts only when the step exceeds
 * that threshold, reports the hits, can snap the object back to just before a solid hit, and then
 * records the new point. Handled colliders go into a list shared with IgnoreCollision, so each is
 * reported once until IgnoreCollision_RemoveAll restores them. Player bullets also raycast walls
 * and are destroyed when a wall lies between them and a hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class DontGoThroughThings : MonoBehaviour {



	public bool stopOnCollide = true;
    public bool sendTriggerMessage;
    public bool selfTriggerMessage;
    public bool playerBullet;
    /// <summary>
    /// The default of -1 sets every bit, so the sweep hits all layers until Parry narrows it to
    /// enemies.
    /// </summary>
    public LayerMask layerMask = -1;
	/// <summary>
	/// Fraction of the minimum extent dropped when backing off from a solid hit; 0.1 leaves 90% of
	/// the extent as the gap.
	/// </summary>
	public float skinWidth = 0.1f;
    LayerMask layerMaskWall;

    float minimumExtent;
    float partialExtent;
    float sqrMinimumExtent;

    [HideInInspector]
    public Vector2 previousPosition;

    Rigidbody2D myRigidbody;
    BoxCollider2D myCollider;

    /// <summary>
    /// Colliders already reported. CheckCollide skips them, and IgnoreCollision keeps this list in
    /// step with the physics ignore state.
    /// </summary>
    List<Collider2D> listIgnoredColl = new List<Collider2D>();
    List<Collider2D> listIgnoredColl_Dodge = new List<Collider2D>();

    /// <summary>
    /// Set only when playerBullet is true at Awake or after Parry; the wall checks dereference it.
    /// </summary>
    Bullet bulletScript;



    void Awake()
    {
        myRigidbody = GetComponent<Rigidbody2D>();
        myCollider = GetComponent<BoxCollider2D>();

        if(playerBullet)
        {
            bulletScript = GetComponent<Bullet>();
        }


        // Bounds are in world space, so the scale at Awake counts. Example: extents (0.5, 0.25)
        // give minimumExtent 0.25, partialExtent 0.225 with skinWidth 0.1, and sqrMinimumExtent
        // 0.0625.
        minimumExtent = Mathf.Min(myCollider.bounds.extents.x, myCollider.bounds.extents.y);
		partialExtent = minimumExtent * (1.0f - skinWidth);
		sqrMinimumExtent = minimumExtent * minimumExtent;
        layerMaskWall = LayerMasks.Wall;
	}

    void OnEnable()
    {
        // Resetting here stops a sweep from the position held before disabling. The CheckCollide
        // that follows sees zero movement, casts nothing and returns false.
        previousPosition = new Vector2(transform.position.x + GetColPos(), transform.position.y);
        CheckCollide();
    }

    /// <summary>
    /// Turns the object into a player bullet aimed at the enemy layer, so later sweeps also run the
    /// wall checks.
    /// </summary>
    public void Parry()
    {
        playerBullet = true;
        bulletScript = GetComponent<Bullet>();
        layerMask = LayerMasks.Enemy;
    }

    /// <summary>
    /// Only coll2 is tracked, while coll1 is passed straight to Physics2D. A request that matches
    /// the current tracked state returns early, so the physics call happens only when that state
    /// changes.
    /// </summary>
    public void IgnoreCollision(Collider2D coll1, Collider2D coll2, bool ignore = true)
    {
        if (ignore)
        {
            if (!listIgnoredColl.Contains(coll2))
            {
                listIgnoredColl.Add(coll2);
            }
            else return;
        }
        else
        {
            if (listIgnoredColl.Contains(coll2))
            {
                listIgnoredColl.Remove(coll2);
            }
            else return;
        }

        Physics2D.IgnoreCollision(coll1, coll2, ignore);
    }

    public void IgnoreCollision_RemoveAll()
    {
        // Collision is restored against this object's own collider, whatever coll1 was. Destroyed
        // entries are skipped but still cleared below.
        foreach (Collider2D coll in listIgnoredColl)
        {
            if(coll == null)
                continue;

            if(coll.gameObject == null) 
                continue;

            Physics2D.IgnoreCollision(myCollider, coll, false);
        }

        listIgnoredColl.Clear();
    }


    void Update()
    {
        CheckCollide();
    }


    /// <summary>
    /// Returns true if at least one hit this step was handled as a collision, rather than skipped
    /// as already ignored or blocked by a wall.
    /// </summary>
    public bool CheckCollide()
	{
		// have we moved more than our minimum extent?
        Vector2 movementThisStep = new Vector2(transform.position.x + GetColPos(), transform.position.y) - previousPosition;
		float movementSqrMagnitude = movementThisStep.sqrMagnitude;
        bool anyCollideFound = false;

        // Comparing squares avoids a square root for short steps. Example: a step of (0.3, 0) has
        // a square of 0.09, above 0.0625, so it is swept.
        if (movementSqrMagnitude > sqrMinimumExtent)
		{
			float movementMagnitude = Mathf.Sqrt(movementSqrMagnitude);
			RaycastHit2D[] raycastOut = Physics2D.RaycastAll(previousPosition, movementThisStep.normalized, movementMagnitude, layerMask.value);



            Debug.DrawRay(previousPosition, movementThisStep.normalized, Color.blue, movementMagnitude);


            if (raycastOut.Length != 0)
            {
                List <RaycastHit2D> hitWalls = new List<RaycastHit2D>();

                if (playerBullet)
                {
                    // A wall counts only if it is solid, is not in the scene's projectile-ignore
                    // list, and is on the bullet's side of the player. When moving right, a wall
                    // left of the player is skipped, and the reverse.
                    RaycastHit2D[] raycastOut2 = Physics2D.RaycastAll(previousPosition, movementThisStep, movementMagnitude, layerMaskWall.value);

                    foreach (RaycastHit2D hitInfo in raycastOut2)
                    {
                        //Burada firlatilan mermiyi yere carpma kontrolu yapiyorum.
                        if (!hitInfo.collider.isTrigger)
                        {
                            if (!bulletScript.sceneScript.listIgnorerCollisionWithProjectile.Find(x => x.gameObject == hitInfo.collider.gameObject))
                            {
                                if (bulletScript.direction.x > 0 && hitInfo.collider.transform.position.x < bulletScript.sceneScript.player.transform.position.x)
                                {
                                    continue;
                                }

                                if (bulletScript.direction.x < 0 && hitInfo.collider.transform.position.x > bulletScript.sceneScript.player.transform.position.x)
                                {
                                    continue;
                                }

                                hitWalls.Add(hitInfo);
                            }
                        }
                    }
                }



                foreach (RaycastHit2D hit in raycastOut)
                {
                    if (hit.collider != null)
                    {
                        if (!hit.collider)
                        {
                            anyCollideFound = false;
                            continue;
                        }

                        // Once reported, a collider enters listIgnoredColl through
                        // IgnoreCollision, so later frames skip it.
                        if (!listIgnoredColl.Contains(hit.collider))
                        {
                            //Burada firlatilan mermiyi yere carpma kontrolu yapiyorum.
                            bool ignoreBullet = false;
                            foreach (RaycastHit2D objHit in hitWalls)
                            {
                                // bulletScript is set for player bullets, at Awake or on a parry;
                                // hitWalls is filled only for player bullets.
                                if (bulletScript.direction.x > 0 && hit.collider.transform.position.x > objHit.transform.position.x)
                                {
                                    ignoreBullet = true;
                                    bulletScript.Destroy();
                                    break;
                                }

                                if (bulletScript.direction.x < 0 && hit.collider.transform.position.x < objHit.transform.position.x)
                                {
                                    ignoreBullet = true;
                                    bulletScript.Destroy();
                                    break;
                                }
                            }


                            if (!ignoreBullet)
                            {
                                anyCollideFound = true;
                                


                                // Adds the trigger to the ignored list, then invokes the target's
                                // own trigger handler by message with this collider as the
                                // argument.
                                if (!selfTriggerMessage && hit.collider.isTrigger)
                                {
                                    IgnoreCollision(myCollider, hit.collider, true);
                                    hit.collider.SendMessage("OnTriggerEnter2D", myCollider);
                                }

                                //Burasi ancak mermi trigger'a dusurken kamera effecti yapinca partikulun geriye senkronizesinin bozulmamasi icin eklendi.
                                if (selfTriggerMessage && myCollider.isTrigger && playerBullet)
                                {
                                    IgnoreCollision(myCollider, hit.collider, true);
                                    bulletScript.OnTriggerEnter_Enemy(hit.collider); //Bu burada dursun, mermi icin enable'larda onEnable hatasi veriyor.
                                }


                                // move our position a step closer to the target.
                                // for now we just subtract extents x2 from the length,
                                // but should be distance to the hit instead
                                if (stopOnCollide && !hit.collider.isTrigger)
                                {
                                    // Backs off from the hit point along the travel direction by
                                    // partialExtent. Example: a hit at (5, 0) while moving right
                                    // with partialExtent 0.225 gives (4.775, 0), and z is kept.
                                    var newPos = hit.point - movementThisStep / movementMagnitude * partialExtent;
                                    transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
                                }
                            }
                        }
                    }
                }
            }
		}

        // Recorded after any snap, so the next sweep starts from the corrected position.
        previousPosition = new Vector2(transform.position.x + GetColPos(), transform.position.y);



        return anyCollideFound;
	}

    /// <summary>
    /// Gives the sideways shift of the sweep point from the collider's y offset and y size,
    /// mirrored when the x scale is negative. Example: offset.y 0.2 and size.y 0.4 give 0.4, or
    /// -0.4 when flipped.
    /// </summary>
    float GetColPos()
    {
        if (transform.localScale.x < 0)
        {
            return -myCollider.offset.y - (myCollider.size.y / 2);
        }

        return myCollider.offset.y + (myCollider.size.y / 2);
    }
}
