/*
 * Fires pooled bullets from a muzzle, either continuously (Automatic) or once per start
 * (OneByOne). Coroutine_Trap waits delayTime, then for each shot runs an optional randomized wait,
 * an optional move above the player with a warning marker, the fire animation, an optional warning
 * delay, and Fire. Fire picks an offset from the trap's rotation and scale, then sets the bullet's
 * side, bomb state, parent, speed and sound, and records it in listActiveProjectiles.
 * RemoveFromActiveProjectileList and DestroyProjectilesAndCooldown take bullets back out; the
 * latter also clears the rest and, for OneByOne traps, restarts firing after a cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Trap : MonoBehaviour {

    [SerializeField] private bool active;

    [SerializeField] private BulletTypes bulletType;
    enum TrapType { Automatic, OneByOne }
    [SerializeField] private TrapType trapType;

    [SerializeField] private bool playerAndEnemy;

    [SerializeField] private float delayTime;
    [SerializeField] private float warnBeforeFireTime;
    [SerializeField] private float trapActiveTime;
    /// <summary>
    /// Used only when it exceeds trapActiveTime; otherwise every shot waits exactly trapActiveTime.
    /// </summary>
    [SerializeField, Tooltip("If greater then 0, randomize between trapActiveTime and trapActiveMaxTime on every fire.")] private float trapActiveMaxTime;
    [SerializeField, Tooltip("If one of the projectile redirects by player (like bomb), trap gets into a cooldown.")] private float trapCooldownAfterPlayerInteraction;
    [SerializeField] private bool rotateProjectileByTrap;
    [SerializeField] private bool activateBulletFirstFrameCol;
    [SerializeField, Tooltip("This is for Bomb_Arrow.")] private bool freezeBulletOnStart;

    [SerializeField] private bool followPlayer;
    [SerializeField, Range(-100.0f, 100.0f)] private float yDiffWithPlayer;

    [SerializeField] private GameObject rangedWeaponMuzzle;

    [SerializeField] private ExplodeSoundType explodeSoundType;

    [Header("Speed")]
    [SerializeField] bool overrideSpeed;
    [SerializeField, Range(0.0f, 100.0f)] float overrideSpeed_Value;

    [Header("Destroy Bullet")]
    [SerializeField] bool destroyBelowPosY;
    [SerializeField] float destroyBelowPosY_Value;

    [Header("UI")]
    [SerializeField] private Image imgWarning;

    [Header("Event")]
    [SerializeField] private UnityEvent event_OnBulletHit;

    /// <summary>
    /// Starts false, so with playerAndEnemy the first bullet is an enemy bullet, the next a player
    /// bullet, and so on alternately.
    /// </summary>
    private bool lastTypeIsEnemy;
    /// <summary>
    /// Non-null while the firing loop runs; TrapStart uses it to prevent a second loop, and the
    /// loop clears it when it ends.
    /// </summary>
    private Coroutine coroutine_trap;
    private Coroutine coroutine_trapCooldown;
    private Animator anim;

    private SceneController sceneScript;



    #region GetSet

    [SerializeField] private List<Bullet> listActiveProjectiles = new List<Bullet>();

    public bool Active
    {
        get
        {
            return active;
        }
        set
        {
            active = value;
        }
    }
    #endregion

    private void Awake()
    {
        GameObject gameObj = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = gameObj.GetComponent<SceneController>();

        anim = GetComponentInChildren<Animator>();
    }

    private void Start()
    {
        TrapStart();
        if(destroyBelowPosY)
        {
            StartCoroutine(Update_Slow());
        }
    }

    private IEnumerator Update_Slow()
    {
        // Checks every 0.25 s while bullets are tracked and every 1 s otherwise.
        while(destroyBelowPosY)
        {
            if(listActiveProjectiles.Count > 0)
            {
                // Iterates a copy so the loop is unaffected if a Destroy call removes the bullet
                // from listActiveProjectiles.
                foreach (Bullet b in new List<Bullet>(listActiveProjectiles))
                {
                    if(b.transform.position.y < destroyBelowPosY_Value)
                    {
                        b.Destroy();
                    }
                }
                yield return new WaitForSeconds(0.25f);
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }
        }
    }

    #region Trap
    public void ActivateAndStart()
    {
        // Setting active before TrapStart is what lets its active check pass.
        active = true;
        TrapStart();
    }
    public void TrapStart()
    {
        if (!active)
        {
            return;
        }
        if (coroutine_trap != null)
        {
            return;
        }
        coroutine_trap = StartCoroutine(Coroutine_Trap());
    }
    private IEnumerator Coroutine_Trap()
    {
        if (delayTime > 0)
        {
            yield return new WaitForSeconds(delayTime);
        }

        do
        {
            // Active is rechecked only at the top of each iteration, so clearing it lets any wait
            // or shot already in progress finish first.
            if (!active)
            {
                coroutine_trap = null;
                yield break;
            }
            if (trapActiveTime > 0)
            {
                float my_trapActiveTime = trapActiveTime;
                if (trapActiveMaxTime > trapActiveTime)
                {
                    // Float range, inclusive: for example, 2 and 5 give any wait from 2 to 5
                    // seconds.
                    my_trapActiveTime = UnityEngine.Random.Range(trapActiveTime, trapActiveMaxTime);
                }
                yield return new WaitForSeconds(my_trapActiveTime);

                if (followPlayer)
                {
                    // Only reached when trapActiveTime is above 0. The trap moves above the player
                    // only after every tracked bullet has been removed.
                    yield return new WaitUntil(() => listActiveProjectiles.Count <= 0);
                    transform.position = new Vector3(sceneScript.player.transform.position.x, sceneScript.player.transform.position.y + yDiffWithPlayer, transform.position.z);

                    UI_ShowWarning();
                }
            }
            anim.SetTrigger("fire");


            if (warnBeforeFireTime > 0)
            {
                yield return new WaitForSeconds(warnBeforeFireTime);
            }

            Fire();

            // Without this yield, an Automatic trap with no waits would loop and fire forever
            // inside one frame.
            if (trapType == TrapType.Automatic && trapActiveTime <= 0 && warnBeforeFireTime <= 0)
            {
                yield return null;
            }

        } while (trapType == TrapType.Automatic);

        // Reached only by OneByOne traps after a single shot; clearing the handle lets TrapStart
        // fire again.
        coroutine_trap = null;
    }

    private void TrapCooldown()
    {
        if (!active)
        {
            return;
        }
        // Automatic traps keep firing and never take the cooldown path.
        if (trapType == TrapType.Automatic)
        {
            return;
        }

        if (coroutine_trap != null)
        {
            // Stops a shot that is still pending so the cooldown fully replaces it; a repeated
            // cooldown also restarts its own timer.
            StopCoroutine(coroutine_trap);
            coroutine_trap = null;
        }
        if (coroutine_trapCooldown != null)
        {
            StopCoroutine(coroutine_trapCooldown);
        }
        coroutine_trapCooldown = StartCoroutine(Coroutine_TrapCooldown());
    }
    private IEnumerator Coroutine_TrapCooldown()
    {
        if (trapCooldownAfterPlayerInteraction > 0)
        {
            yield return new WaitForSeconds(trapCooldownAfterPlayerInteraction);
        }
        // TrapStart rechecks active, so a trap disabled during the cooldown stays idle.
        TrapStart();

        coroutine_trapCooldown = null;
    }

    public void Fire()
    {
        Vector2 relatedPoint;

        #region Get Related Point;

        float posXDiff = 0;
        float posYDiff = 0;
        // Bands of ±5° around 90, 270, 45, 135, 225 and 315 map to a unit or diagonal offset; any
        // other angle with positive scale fires along +x. A negative X scale then forces x to −1
        // in every case: for example, z=90 with scale −1 gives (−1, 1).
        if (transform.localEulerAngles.z > 85 && transform.localEulerAngles.z < 95)
        {
            posYDiff = 1;
        }
        else if (transform.localEulerAngles.z > 265 && transform.localEulerAngles.z < 275)
        {
            posYDiff = -1;
        }
        else if (transform.localEulerAngles.z > 40 && transform.localEulerAngles.z < 50)
        {
            posXDiff = 0.5f;
            posYDiff = 0.5f;
        }
        else if (transform.localEulerAngles.z > 130 && transform.localEulerAngles.z < 140)
        {
            posXDiff = -0.5f;
            posYDiff = 0.5f;
        }
        else if (transform.localEulerAngles.z > 220 && transform.localEulerAngles.z < 230)
        {
            posXDiff = -0.5f;
            posYDiff = -0.5f;
        }
        else if (transform.localEulerAngles.z > 310 && transform.localEulerAngles.z < 320)
        {
            posXDiff = 0.5f;
            posYDiff = -0.5f;
        }
        else if (transform.localScale.x > 0)
        {
            posXDiff = 1;
        }

        if (transform.localScale.x < 0)
        {
            posXDiff = -1;
        }

        relatedPoint = new Vector2(rangedWeaponMuzzle.transform.position.x + posXDiff, rangedWeaponMuzzle.transform.position.y + posYDiff);
        #endregion

        #region Spawn Projectile

        GameObject obj_Projectile = sceneScript.objectPool.GetObj_Bullet(bulletType, rangedWeaponMuzzle.transform.position.x + posXDiff, rangedWeaponMuzzle.transform.position.y + posYDiff);
        // The fire animation has already been triggered; with no pooled bullet, nothing is fired
        // or tracked.
        if (obj_Projectile == null)
        {
            return;
        }
        #endregion

        // Equals the offset normalized: for example, (0.5, 0.5) gives about (0.707, 0.707).
        Vector2 direction = (relatedPoint - (Vector2)rangedWeaponMuzzle.transform.position).normalized;

        #region Projectile Script
        Bullet bScript_Projectile = obj_Projectile.GetComponent<Bullet>();

        // Single_1 and NoSound leave the bullet's own explode sound type unchanged.
        if (explodeSoundType != ExplodeSoundType.Single_1 && explodeSoundType != ExplodeSoundType.NoSound)
        {
            bScript_Projectile.explodeIdleSoundType = explodeSoundType;
        }

        if (rotateProjectileByTrap)
        {
            bScript_Projectile.direction = direction;
            bScript_Projectile.originObjPos = transform.position;

            // True whenever either offset is ±0.5, which happens only in the diagonal bands.
            if (posXDiff == 0.5f || posXDiff == -0.5f || posYDiff == 0.5f || posYDiff == -0.5f)
            {
                bScript_Projectile.rotated = true;
            }
        }
        #endregion

        #region Projectile Type

        if (bulletType == BulletTypes.Projection_Arrow)
        {
            bScript_Projectile.projection = true;
        }
        else if (bulletType == BulletTypes.Bomb_Arrow || bulletType == BulletTypes.Bomb_Arrow_Following || bulletType == BulletTypes.Slime)
        {
            if (freezeBulletOnStart)
            {
                bScript_Projectile.rigid.constraints = RigidbodyConstraints2D.FreezeAll;
            }
            else
            {
                bScript_Projectile.ActivateBomb(true);
            }
        }

        #endregion

        #region Enemy & Player

        if (!playerAndEnemy)
        {
            // Unfrozen bombs and slime have already been activated with ActivateBomb and are not
            // turned into enemy bullets here.
            if ((bulletType != BulletTypes.Bomb_Arrow && bulletType != BulletTypes.Bomb_Arrow_Following && bulletType != BulletTypes.Slime) || freezeBulletOnStart)
            {
                bScript_Projectile.ChangeToEnemyBullet_Start(activateBulletFirstFrameCol);
            }
        }
        else
        {
            if (lastTypeIsEnemy)
            {
                lastTypeIsEnemy = false;
                bScript_Projectile.ChangeToPlayerBullet_Start();
            }
            else
            {
                lastTypeIsEnemy = true;
                bScript_Projectile.ChangeToEnemyBullet_Start(activateBulletFirstFrameCol);
            }
        }
        #endregion

        #region Set Bullet Parent

        // Follow-player bullets are detached from any parent; bombs and slime ride on the muzzle;
        // other types keep the parent the pool gave them.
        if (followPlayer)
        {
            obj_Projectile.transform.SetParent(null);
        }
        else if (bulletType == BulletTypes.Bomb_Arrow || bulletType == BulletTypes.Bomb_Arrow_Following || bulletType == BulletTypes.Slime)
        {
            obj_Projectile.transform.SetParent(rangedWeaponMuzzle.transform);
        }
        #endregion

        if (bulletType == BulletTypes.Arrow || bulletType == BulletTypes.Projection_Arrow)
        {
            sceneScript.soundScript.Play_LaserFire(obj_Projectile.transform.position);
        }

        if (overrideSpeed)
        {
            bScript_Projectile.SetSpeed(overrideSpeed_Value);
        }

        bScript_Projectile.connectedTrap = this;

        // Tracked until RemoveFromActiveProjectileList; the follow-player wait and the below-Y
        // cleanup both depend on this list.
        listActiveProjectiles.Add(bScript_Projectile);
    }

    public void RemoveFromActiveProjectileList(Bullet bullet)
    {
        // Unparenting runs for any bullet while the muzzle is active, even one not in this trap's
        // list.
        if (rangedWeaponMuzzle.activeInHierarchy)
        {
            bullet.transform.SetParent(null);
        }
        if (listActiveProjectiles.Contains(bullet))
        {
            bullet.connectedTrap = null;
            listActiveProjectiles.Remove(bullet);
        }
    }

    public void DestroyProjectilesAndCooldown(Bullet playerContactBullet)
    {
        // Removed first so the bullet the player touched is spared from the destroy pass below.
        RemoveFromActiveProjectileList(playerContactBullet);

        // Copied because destroying bullets may change listActiveProjectiles during the loop.
        List<Bullet> tempList = new List<Bullet>(listActiveProjectiles);
        for (int i = 0; i < tempList.Count; i++)
        {
            tempList[i].Destroy();
        }

        event_OnBulletHit?.Invoke();
        UI_HideWarning();
        TrapCooldown();
    }
    #endregion

    #region UI
    public void UI_ShowWarning()
    {
        if(imgWarning == null)
        {
            return;
        }
        // The warning marker is placed at the player's feet but keeps its own z.
        Vector2 playerPos = sceneScript.pScript.bodyParts.GetPos_Feet();
        imgWarning.transform.position = new Vector3(playerPos.x, playerPos.y, imgWarning.transform.position.z);
        imgWarning.gameObject.SetActive(true);
    }
    public void UI_HideWarning()
    {
        if (imgWarning == null)
        {
            return;
        }
        imgWarning.gameObject.SetActive(false);
    }
    #endregion
}
