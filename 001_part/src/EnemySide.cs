using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Wall sensor in front of the enemy; walls touching it make a roaming enemy flip around.
/// </summary>
public class EnemySide : MonoBehaviour
{
    public Vector2 flipTime;
    public Vector2 sideRange;

    [SerializeField] private UnityEvent event_RunningToObstacle;

    private Coroutine checkForEyeCoroutine;
    private List<Collider2D> wallOnContact = new List<Collider2D>();

    private Enemy eScript;
    private BoxCollider2D coll;

    #region Main Void

    void Awake()
    {
        eScript = GetComponentInParent<Enemy>();
        coll = GetComponent<BoxCollider2D>();

        // Change BoxCollider2D size randomly
        float altColl = Random.Range(sideRange.x, sideRange.y);
        // Widens the box by a random amount while the offset moves half that amount, so the back
        // edge stays put and only the front edge reaches further.
        coll.size = new Vector2(coll.size.x + altColl, coll.size.y);
        coll.offset = new Vector2(coll.offset.x + (altColl / 2), coll.offset.y);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Re-checks every half second in case a wall was entered while flipping was not allowed.
        StartCoroutine(UpdateSlow(0.5f));
    }

    /// <summary>
    /// Update this object slowly (in loop)
    /// </summary>
    /// <param name="time">Time between loops</param>
    /// <returns></returns>
    private IEnumerator UpdateSlow(float time)
    {
        while (true)
        {
            yield return new WaitForSeconds(time);

            if (!eScript.flipping
                && !eScript.eyeScript.seingPlayer
                && !eScript.attackController.attackActive
                && !eScript.stunActive
                && eScript.canRoam
                && IsRunningToObstacle())
            {
                // Flip delay is drawn from flipTime.x to flipTime.y seconds.
                eScript.Flip(Random.Range(flipTime.x, flipTime.y));
            }
        }
    }
    #endregion

    #region Obstacle

    /// <summary>
    /// Update the state of obstacle setting (running towards an object)
    /// </summary>
    public void UpdateObstacleState()
    {
        if (!IsRunningToObstacle())
        {
            eScript.WalkAnimState(false);
        }
    }

    /// <summary>
    /// Check if the enemy running towards an obstacle
    /// </summary>
    /// <returns>Running / Not-Running</returns>
    public bool IsRunningToObstacle()
    {
        // Invalid
        if (wallOnContact.Count <= 0) { return false; }
        return true;
    }

    /// <summary>
    /// Clear the list of walls that collide with the character
    /// </summary>
    public void WallOnContact_Clear()
    {
        wallOnContact.Clear();
    }
    #endregion

    #region Coroutine

    /// <summary>
    /// Waits while the enemy sees the player or is attacking, then flips once; it ends early if the
    /// player gets more than 5 units away while idle.
    /// </summary>
    IEnumerator CheckForEye()
    {
        while (eScript.eyeScript.seingPlayer
            || eScript.attackController.coroutine_attack != null
            || eScript.attackController.coroutine_attackRecover != null)
        {
            if (eScript.eyeScript.seingPlayer
                && eScript.attackController.coroutine_attack == null
                && eScript.attackController.coroutine_attackRecover == null)
            {
                try
                {
                    if (Vector2.Distance(eScript.player.transform.position, eScript.gameObject.transform.position) > 5.0f)
                    {
                        break;
                    }
                }
                catch (System.Exception)
                {
                    // Any failure reading the player position ends the wait and flips.
                    break;
                }
            }

            yield return new WaitForSeconds(0.1f);
        }

        eScript.Flip(Random.Range(flipTime.x, flipTime.y));
        checkForEyeCoroutine = null;
    }
    #endregion

    #region Triggers

    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        // Only the Object layer or walls count; WallGlue surfaces are handled by EnemyTrigger for
        // riding.
        if (_coll.gameObject.layer != 15 && !_coll.gameObject.CompareTag("Wall")) { return; } // Layer: Object
        if (_coll.gameObject.CompareTag("WallGlue")) { return; }

        // Exit
        if (_coll.gameObject.name.Length >= 14)
        {
            // Entring an electrified object
            if (_coll.gameObject.name.Substring(0, 14) == "ElectrifiedObj") { return; }

            if (_coll.gameObject.name.Length >= 16)
            {
                // Name prefixes mark objects that must not turn the enemy around.
                if (_coll.gameObject.name.Substring(0, 16) == "MovingObjTrigger") { return; }
            }
        }

        // Read before adding so only the first wall contact triggers a flip.
        bool isRunningObstacle = IsRunningToObstacle();

        // Add wall to the list
        if (!wallOnContact.Contains(_coll))
        {
            wallOnContact.Add(_coll);

            // Trigger functions
            event_RunningToObstacle?.Invoke();
            // Listeners run once, on the first new wall contact, and are then cleared.
            event_RunningToObstacle.RemoveAllListeners();
        }

        // Filter
        if (isRunningObstacle) { return; }

        // If can't roam, quick exit
        if (!eScript.canRoam) { return; }

        // Check if seeing player
        if (eScript.eyeScript.seingPlayer)
        {
            if (checkForEyeCoroutine == null && gameObject.activeInHierarchy)
            {
                // The activeInHierarchy check is needed because a coroutine cannot start on an
                // inactive object.
                checkForEyeCoroutine = StartCoroutine(CheckForEye());
            }
        }
        // Not seeing player
        else
        {
            if (eScript.flipping) { return; } // Already about to flip
            if (!eScript.canRoam) { return; }

            eScript.Flip(Random.Range(flipTime.x, flipTime.y));
        }
    }

    protected void OnTriggerExit2D(Collider2D _coll)
    {
        if (_coll.gameObject.layer != 15 && !_coll.gameObject.CompareTag("Wall")) { return; } // Layer: Object
        if (_coll.gameObject.CompareTag("WallGlue")) { return; }

        // Entring an electrified object
        if (_coll.gameObject.name.Length >= 14 && _coll.gameObject.name.Substring(0, 14) == "ElectrifiedObj") { return; }

        // Slope fix
        if (!wallOnContact.Contains(_coll)) { return; }

        // Remove the wall
        wallOnContact.Remove(_coll);

        // Stops the walk animation once no walls remain in contact.
        UpdateObstacleState();
    }
    #endregion
}
