/*
 * Handles objects entering its trigger by layer. Player-tagged colliders on the player layer and
 * Enemy-tagged colliders on the enemy layer take 10000 damage, and pickups on layer 16 whose
 * destroyOnKillzone flag is set are broken. Objects on the invincible list are skipped. The Crush
 * type also plays a crush sound at the victim, and ActivateAndDisable turns the zone on for 0.1 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Killzone : MonoBehaviour
{
    [Header("Type")]
    [SerializeField] private KillzoneType killzoneType;
    [SerializeField] private bool dropCoin;

    [SerializeField] private List<BoxCollider2D> listIgnoredCol;
    [SerializeField] private bool ignorePlayer;

    private BoxCollider2D coll;

    private void Awake()
    {
        coll = GetComponent<BoxCollider2D>();

        //ignored colliders
        foreach (BoxCollider2D iCol in listIgnoredCol)
        {
            // Physics contacts between this collider and each listed collider are turned off, so
            // those never reach OnTriggerEnter2D here.
            Physics2D.IgnoreCollision(coll, iCol, true);
        }
    }

    #region Invincible Obj

    [Header("Invincible List")]
    public List<GameObject> invincibleObjList = new List<GameObject>();

    /// <summary>
    /// Both list helpers keep at most one entry per object, so a single Remove undoes any number of
    /// Add calls.
    /// </summary>
    public void AddToInvincible(GameObject obj)
    {
        if (!invincibleObjList.Contains(obj))
        {
            invincibleObjList.Add(obj);
        }
    }

    public void RemoveFromInvincible(GameObject obj)
    {
        if (invincibleObjList.Contains(obj))
        {
            invincibleObjList.Remove(obj);
        }
    }

    #endregion Invincible Obj

    public void ActivateAndDisable()
    {
        gameObject.SetActive(true);

        StartCoroutine(Coroutine_ActivateAndDisable());
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so with timeScale at 0 the zone stays active until time
    /// resumes.
    /// </summary>
    private IEnumerator Coroutine_ActivateAndDisable()
    {
        yield return new WaitForSeconds(.1f);

        gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (invincibleObjList.Contains(_coll.gameObject))
            return;

        int layer = _coll.gameObject.layer;

        //first check layer, if layer matches, check whats player controller
        if (layer == (int)LayerList.playerLayer)
        {
            if (!ignorePlayer && _coll.CompareTag("Player"))
            {
                Player pScript = _coll.GetComponent<Player>();
                pScript.Damage(10000, DamageType.Default);

                if(killzoneType == KillzoneType.Crush)
                    pScript.sceneController.soundScript.Play_Killzone_Crush(_coll.transform.position);
            }
        }
        else if (layer == (int)LayerList.enemyLayer)
        {
            if (_coll.CompareTag("Enemy"))
            {
                //enemy standing on an elevator
                if(_coll.transform.parent != null)
                {
                    // An enemy whose parent has an Elevator gets InstantUp called on that elevator
                    // before the damage is applied.
                    Elevator elevator = _coll.transform.parent.GetComponent<Elevator>();
                    if(elevator != null)
                    {
                        elevator.InstantUp();
                    }
                }

                Enemy eScript = _coll.GetComponent<Enemy>();

                // With dropCoin off, the enemy's own coin flag is cleared. With it on, the kill
                // adds to combo and to achievement progress instead.
                if (!dropCoin)
                {
                    eScript.dropCoin = false;
                }else
                {
                    eScript.sceneController.comboController.ComboIncrease(ComboType.EnvironmentalKill);
                    AchievementManager.Achievement_CachedProgress_Increase(AchievementID.EnvironmentalKill, AchievementID.EnvironmentalKill_Progress, AchievementID.EnvironmentalKill_ProgressGoal);
                }


                eScript.TakeDamage(10000);
                if (killzoneType == KillzoneType.Crush)
                    eScript.sceneController.soundScript.Play_Killzone_Crush(_coll.transform.position);
            }
        }
        else if (layer == 16)
        {
            Pickup pickup = _coll.GetComponent<Pickup>();
            if (pickup.destroyOnKillzone)
            {
                pickup.DestroyPickup_Break();
            }

        }
    }
}
