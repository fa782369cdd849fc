/*
 * Tracks the solid obstacles touching this side trigger so the player can tell when it is running
 * into a wall. OnTriggerStay2D adds layer 15 or "Wall" tagged colliders to listRunningToObstacle
 * while the player is not crouching, and OnTriggerExit2D removes them. IsRunningToObstacle is true
 * while the list has any entry. On exit from such an obstacle while falling faster than 1 unit per
 * second, the Player's fallingFromStuck flag is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSide : MonoBehaviour
{
    [HideInInspector] public List<GameObject> listRunningToObstacle = new List<GameObject>();

    private GameObject player;
    private Player pScript;

    private void Awake ()
    {
        // Assumes this object is a direct child of the player object, whose x position is compared
        // with each obstacle.
        player = transform.parent.gameObject;
        pScript = GetComponentInParent<Player>();
    }

    public bool IsRunningToObstacle ()
    {
        return listRunningToObstacle.Count > 0;
    }

    private void SetObstacle (GameObject obj, bool state)
    {
        if (state)
        {
            // SetObstacle keeps at most one entry per object in both directions.
            if (!listRunningToObstacle.Contains(obj))
            {
                listRunningToObstacle.Add(obj);
            }
        }
        else
        {
            if (listRunningToObstacle.Contains(obj))
            {
                listRunningToObstacle.Remove(obj);
            }
        }
    }

    protected void OnTriggerStay2D (Collider2D coll)
    {
        if (pScript.crouch)
        {
            return;
        }

        if (coll.isTrigger)
        {
            return;
        }

        if (coll.gameObject.layer == 15 || coll.gameObject.CompareTag("Wall"))
        {
            // This is true unless the player's and obstacle's x positions are exactly equal. In
            // every other case the obstacle is added.
            if (player.transform.position.x < coll.gameObject.transform.position.x || player.transform.position.x > coll.gameObject.transform.position.x)
            {
                SetObstacle(coll.gameObject, true);
            }
            else
            {
                SetObstacle(coll.gameObject, false);
            }
        }
    }

    protected void OnTriggerExit2D (Collider2D coll)
    {
        // While the Player's past flag is set, exits are ignored entirely, so entries stay in the
        // list.
        if (pScript.past)
        {
            return;
        }

        if (pScript.crouch)
        {
            // A crouching player drops the collider without the trigger or layer checks.
            SetObstacle(coll.gameObject, false);
            return;
        }

        if (coll.isTrigger)
        {
            return;
        }

        if (coll.gameObject.layer == 15 || coll.gameObject.CompareTag("Wall"))
        {
            SetObstacle(coll.gameObject, false);

            // A downward speed beyond 1 unit per second when leaving a wall marks the player as
            // falling from a stuck position, for example at velocity y of -3.
            if (pScript.rBody.velocity.y < -1f)
            {
                pScript.fallingFromStuck = true;
            }
        }
    }
}
