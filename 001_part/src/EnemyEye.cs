/*
 * Gives an enemy sight of the player through a 2D trigger. Player trigger colliders inside it are
 * tracked. A new sighting, after a short delay, starts the scene alarm, sets seingPlayer and
 * notifies the enemy and event_SeePlayer. When the last collider leaves, a search runs for 3 s
 * plus searchEnemyTime before sight is dropped, or indefinitely in alert mode. A slow loop started
 * in Awake turns the enemy toward a player it sees, and blind stops new sightings and ends that
 * loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EnemyEye : MonoBehaviour
{
    public bool blind;
    public bool seingPlayer;
    [Tooltip("Always see player. Useful for boss levels.")]
    public bool alwaysSeePlayer;
    [Tooltip("Always search player. Useful for boss levels.")]
    public bool alwaysSearchPlayer;
    public bool canFlip = true;
    public bool searchingEnemy;
    /// <summary>
    /// Seconds of each search wait after the fixed 3 s delay in SearchCoroutine.
    /// </summary>
    public float searchEnemyTime;
    public bool needToFlipBeforeAttack = true;
    /// <summary>
    /// Range in seconds, x to y, from which each flip delay is drawn.
    /// </summary>
    public Vector2 flipTime;
    [SerializeField] private UnityEvent event_SeePlayer;

    private Coroutine searchCoroutine;

    /// <summary>
    /// Player trigger colliders currently inside; the player counts as gone only once this is
    /// empty.
    /// </summary>
    private List<Collider2D> listPlayerColls = new List<Collider2D>();
    private Enemy eScript;
    private BoxCollider2D coll;

    #region Monobehaviour Functions
    /// <summary>
    /// The turning loop starts only if canFlip is already true here; Set_CanFlip later neither
    /// starts nor stops it.
    /// </summary>
    private void Awake()
    {
        eScript = GetComponentInParent<Enemy>();
        coll = GetComponent<BoxCollider2D>();

        // Turn Around Routine
        if (canFlip) { StartCoroutine(UpdateSlow(0.25f)); }
    }

    /// <summary>
    /// After 0.25 s an eye that always sees the player turns toward it at once. After another 0.75
    /// s it checks every time seconds and flips after a random flipTime delay when it sees the
    /// player but faces away. Facing away means the player is to the right while localScale.x is
    /// negative, or to the left while it is positive. A turn is skipped while attack recovery runs
    /// together with an active attack, stun or attack coroutine. Errors are swallowed, and the loop
    /// ends once the player script is gone, the eye is blind or the enemy is dead.
    /// </summary>
    IEnumerator UpdateSlow(float time)
    {
        yield return new WaitForSeconds(0.25f);

        if (alwaysSeePlayer)
        {
            try
            {
                if (HelperFunctions.IsNeedFlip(eScript.player.transform, eScript.transform))
                {
                    eScript.InstantFlip();
                }
            }
            catch (System.Exception) { }
        }

        yield return new WaitForSeconds(0.75f);

        while (eScript.pScript != null && blind == false && eScript.Get_Alive())
        {
            yield return new WaitForSeconds(time);

            try
            {
                if (seingPlayer)
                {
                    if ((eScript.pScript.transform.position.x > eScript.transform.position.x && eScript.transform.localScale.x < 0) ||
                       (eScript.pScript.transform.position.x < eScript.transform.position.x && eScript.transform.localScale.x > 0))
                    {
                        if ((eScript.attackController.attackActive == true || eScript.stunActive == true ||
                            eScript.attackController.coroutine_attack != null) && eScript.attackController.coroutine_attackRecover != null)
                        {
                            continue;
                        }

                        eScript.Flip(Random.Range(flipTime.x, flipTime.y));
                    }
                }
            }
            catch (System.Exception) { }
        }
    }
    #endregion

    public void Set_Blind(bool state)
    {
        blind = state;
    }

    public void Set_CanFlip(bool state)
    {
        canFlip = state;
    }

    #region SeingPlayer
    /// <summary>
    /// Runs one search at a time, and only on an active object.
    /// </summary>
    public void SearchPlayer()
    {
        if (searchCoroutine != null) { return; }
        if (gameObject.activeInHierarchy)
        {
            searchCoroutine = StartCoroutine(SearchCoroutine());
        }
    }
    /// <summary>
    /// With searchEnemyTime 5, the enemy marks itself searching 3 s after the call and gives up 5 s
    /// later; while alwaysSearchPlayer is true it keeps waiting in 5 s steps.
    /// </summary>
    IEnumerator SearchCoroutine()
    {
        yield return new WaitForSeconds(3);
        searchingEnemy = true;

        do
        {
            yield return new WaitForSeconds(searchEnemyTime);
        } while (alwaysSearchPlayer == true);
        
        searchCoroutine = null;
        AlertMode_Stop();
    }
    /// <summary>
    /// Called when the player is seen again, so a pending give-up does not fire.
    /// </summary>
    public void SearchCoroutine_Stop()
    {
        if (searchCoroutine == null) { return; }

        StopCoroutine(searchCoroutine);
        searchCoroutine = null;
    }

    public void SeePlayer()
    {
        if (gameObject.activeInHierarchy == false) { return; }
        StartCoroutine(Coroutine_SeePlayer());
    }

    /// <summary>
    /// Waits 0.3 s during scene start, otherwise one physics step, then rechecks state. Nothing
    /// happens if the player is gone, already seen or disguised, or if the enemy is dead or blind.
    /// The awareness pulse shows only before the alarm and while triggerAllEnemies is still set.
    /// </summary>
    IEnumerator Coroutine_SeePlayer()
    {
        if (eScript.sceneController.IsAtSceneStart())
        {
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            yield return new WaitForFixedUpdate();
        }

        if (eScript.pScript == null) { yield break; }

        if (seingPlayer) { yield break; }

        if (!eScript.Get_Alive() || eScript.pScript.pAnim.disguised)
        {
            yield break;
        }

        if (blind)
        {
            yield break;
        }

        if (!eScript.sceneController.enemyController.alarm && eScript.sceneController.enemyController.triggerAllEnemies)
        {
            eScript.eCanvas.Coroutine_Awareness_State_Start();
        }

        // Called on every new sighting; EnemyController lets only the first alarm take effect.
        eScript.sceneController.enemyController.Alarm_Begin_Delayed();

        searchingEnemy = false;
        SeingPlayer_Set(true);
        eScript.CheckForRun();

        if (eScript.playerAwareness != null)
        {
            eScript.playerAwareness.Activate();
        }

        if(event_SeePlayer != null){ event_SeePlayer.Invoke(); }
    }
    #endregion

    #region AlertMode
    /// <summary>
    /// Makes searching open-ended and hides the pickup trigger; blind eyes ignore this.
    /// </summary>
    public void AlertMode_Start()
    {
        if (blind) { return; }

        alwaysSearchPlayer = true;
        eScript.eCanvas.PickupTrigger_Toggle(false);

        if (!seingPlayer)
        {
            SearchPlayer();
        }
    }
    /// <summary>
    /// Returns while alert mode holds; an eye that always sees the player stops searching but keeps
    /// seingPlayer.
    /// </summary>
    public void AlertMode_Stop()
    {
        if (alwaysSearchPlayer) { return; }

        searchingEnemy = false;

        if (alwaysSeePlayer) { return; }

        SeingPlayer_Set(false);

        if (eScript.playerAwareness != null)
        {
            eScript.playerAwareness.Deactivate();
        }
    }
    #endregion

    /// <summary>
    /// Dropping sight also forgets tracked colliders, so the next entry is counted afresh.
    /// </summary>
    public void SeingPlayer_Set(bool state)
    {
        seingPlayer = state;

        if (!state)
        {
            listPlayerColls.Clear();
        }
    }

    public void AlwaysSeePlayer_Set(bool state)
    {
        alwaysSeePlayer = state;
    }

    public void AlwaysSearchPlayer_Set(bool state)
    {
        alwaysSearchPlayer = state;
    }
    #region Trigger Functions
    /// <summary>
    /// Only colliders on layer 25 tagged "PlayerTrigger" count. Entry is ignored when the eye is
    /// blind and the enemy is dead, or when the player is disguised. Each collider is recorded
    /// once, a pending search stops if the player was already seen, and any pending flip is
    /// cancelled before SeePlayer.
    /// </summary>
    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.layer != 25) { return; }

        if (!_coll.gameObject.CompareTag("PlayerTrigger")) { return; }
        if ((blind == true && eScript.Get_Alive() == false) || eScript.pScript.pAnim.disguised) { return; }

        if (!listPlayerColls.Contains(_coll))
        {
            listPlayerColls.Add(_coll);
        }

        if (seingPlayer) { SearchCoroutine_Stop(); }

        eScript.CancelFlip();

        SeePlayer();
    }
    /// <summary>
    /// Removes the collider and changes nothing while others remain inside. Once none remain, an
    /// active eye that saw the player starts a search; otherwise alert mode is ended directly.
    /// </summary>
    protected void OnTriggerExit2D(Collider2D _coll)
    {
        if (_coll.gameObject.layer != 25) { return; }

        if (!_coll.gameObject.CompareTag("PlayerTrigger")) { return; }
        if (blind == true && eScript.Get_Alive() == false) { return; }

        if (listPlayerColls.Contains(_coll))
        {
            listPlayerColls.Remove(_coll);
        }

        if (listPlayerColls.Count > 0){ return; }

        SearchCoroutine_Stop();

        if (gameObject.activeInHierarchy && seingPlayer)
        {
            SearchPlayer();
        }
        else
        {
            AlertMode_Stop();
        }
    }
    #endregion
}
