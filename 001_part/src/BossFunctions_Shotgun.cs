/*
 * Runs a boss that jumps between platforms through portal effects and fires coin bullets. The two
 * platform-teleport entry points share one coroutine handle, so starting either one cancels any
 * hop sequence still running. Each hop cancels the enemy's actions, plays a portal effect, moves
 * the boss three units above a platform and plays the arrival animation. Zigzag coin shots go
 * through a counter that allows one or two shots per volley, based on health, and the last shot
 * keeps the boss frozen until its bullet deactivates. A looping coroutine spawns coin bullets with
 * a warning blink at random points until TeleportOutOfScene stops it and sets lvlPhaseEnded, which
 * makes any running zigzag coroutine exit early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossFunctions_Shotgun : MonoBehaviour, IBossFunctions
{
    [Header("Platform")]
    public bool platformActive;
    /// <summary>
    /// Index into listPlatform. SetNextPlatformPos advances it in a cycle, and TeleportBackToScene
    /// and TeleportToCurrentPlatform use it as their destination.
    /// </summary>
    [SerializeField] int currentPlatformIndex;
    [SerializeField] List<GameObject> listPlatform;

    [Header("Stun")]
    [SerializeField] bool stunActionActive;
    /// <summary>
    /// Number of counted StunAction calls that trigger the stamina hit. stunActionCur holds the
    /// running count.
    /// </summary>
    [SerializeField] int stunActionLimit;
    int stunActionCur;

    [Header("Teleport")]
    [SerializeField] int maxQuickTeleportCount;
    /// <summary>
    /// Pause before every hop except the first.
    /// </summary>
    [SerializeField] [Range(0, 5)] float waitTimeBetweenQuickTeleports;

    [Header("Spawner")]
    [SerializeField] PickupSpawner pickupSpawner;

    [Header("Coin")]
    [SerializeField] List<Collider2D> listIgnoredColl_ForCoins = new List<Collider2D>();
    /// <summary>
    /// Spawn points for Coroutine_CoinsSpawn. A point whose rotation has a nonzero z fires down;
    /// any other point fires sideways according to the sign of its x scale.
    /// </summary>
    [SerializeField] List<Transform> listCoinSpawnPos = new List<Transform>();

    int curQuickTeleportCount;
    /// <summary>
    /// Zigzag shots fired in the current volley. It is compared against the health-based cap and is
    /// reset only by CoinProjectile_ResetBulletCount.
    /// </summary>
    int zigzagBulletCount;
    /// <summary>
    /// Set by TeleportOutOfScene and never cleared in this class. Once it is set, new zigzag shots
    /// are refused and running zigzag bullet coroutines stop.
    /// </summary>
    private bool lvlPhaseEnded;

    /// <summary>
    /// Null while no hop sequence runs. The stop helper and the end of the coroutine both clear it.
    /// </summary>
    Coroutine coroutine_TeleportToRandomPlatform;
    Coroutine coroutine_CoinsSpawn;

    Enemy eScript;

    private void Awake()
    {
        // Every method below goes through this Enemy component, so it must sit on the same
        // GameObject.
        eScript = GetComponent<Enemy>();
    }

    /// <summary>
    /// Does nothing for this boss.
    /// </summary>
    public void NewPhase(int phase)
    {

    }

    /// <summary>
    /// Each call advances the shared index, so two calls in a row skip one platform.
    /// </summary>
    public Vector2 GetNextPlatformPos()
    {
        return SetNextPlatformPos();
    }

    /// <summary>
    /// Wraps at the end of the list: with three platforms, index 2 becomes 3, which resets to 0. An
    /// empty list throws on the indexer.
    /// </summary>
    Vector2 SetNextPlatformPos()
    {
        currentPlatformIndex++;
        if (currentPlatformIndex >= listPlatform.Count)
        {
            currentPlatformIndex = 0;
        }
        return listPlatform[currentPlatformIndex].transform.position;
    }

    /// <summary>
    /// Counts only while stunActionActive is set. With a limit of 3, calls one and two do nothing,
    /// call three deals 10000 stamina damage and the count restarts. With a limit of 0 or less,
    /// every counted call deals the damage.
    /// </summary>
    public void StunAction()
    {
        if (!stunActionActive)
        {
            return;
        }

        stunActionCur++;
        if (stunActionCur >= stunActionLimit)
        {
            stunActionCur = 0;

            eScript.StaminaDamage(10000);
        }
    }

    /// <summary>
    /// Instant, with no coroutine: places the boss three units above the current platform, keeps
    /// its z, and plays the portal effect and the arrival animation.
    /// </summary>
    public void TeleportBackToScene()
    {
        BeforeTeleport();

        transform.position = new Vector3(listPlatform[currentPlatformIndex].transform.position.x, listPlatform[currentPlatformIndex].transform.position.y + 3, transform.position.z);

        eScript.sceneController.objectPool.GetObj_Effect(EffectType.PortalEnemy_Yellow, 1, transform.position.x, transform.position.y, transform.position.z + 0.01f);

        eScript.anim.SetBool("portal_go_bool", false);
        eScript.anim.SetTrigger("portal_come");
    }

    public void TeleportOutOfScene()
    {
        BeforeTeleport();

        // Hides the trigger and the canvas and turns off control while the boss is away.
        eScript.triggerObj.SetActive(false);
        eScript.eCanvas.gameObject.SetActive(false);
        eScript.controlEnabled = false;

        // Stopping the hop sequence here keeps a coroutine that is still waiting from moving the
        // boss back onto a platform afterwards.
        Coroutine_TeleportToRandomPlatform_Stop();
        Coroutine_CoinsSpawn_Stop();

        eScript.sceneController.objectPool.GetObj_Effect(EffectType.PortalEnemy_Yellow, 1, transform.position.x, transform.position.y, transform.position.z + 0.01f);

        eScript.anim.SetBool("portal_go_bool", true);
        eScript.anim.SetTrigger("portal_go");

        lvlPhaseEnded = true;
    }

    /// <summary>
    /// Restarts from scratch: any running hop sequence is stopped before the new one begins.
    /// </summary>
    public void TeleportToRandomPlatform()
    {
        if (coroutine_TeleportToRandomPlatform != null)
        {
            StopCoroutine(coroutine_TeleportToRandomPlatform);
        }
        coroutine_TeleportToRandomPlatform = StartCoroutine(Coroutine_TeleportToRandomPlatform(false));
    }

    public void TeleportToCurrentPlatform()
    {
        if (coroutine_TeleportToRandomPlatform != null)
        {
            StopCoroutine(coroutine_TeleportToRandomPlatform);
        }
        coroutine_TeleportToRandomPlatform = StartCoroutine(Coroutine_TeleportToRandomPlatform(true));
    }

    void Coroutine_TeleportToRandomPlatform_Stop()
    {
        if (coroutine_TeleportToRandomPlatform == null)
        {
            return;
        }

        StopCoroutine(coroutine_TeleportToRandomPlatform);
        coroutine_TeleportToRandomPlatform = null;
    }

    /// <summary>
    /// Attacks stay off for the whole sequence. In random mode, each candidate is a platform higher
    /// than the boss's position at that moment and is used at most once per run. Candidates at or
    /// below the boss are dropped for the rest of the run. The sequence ends when
    /// maxQuickTeleportCount hops are done or no candidate remains. In current-platform mode every
    /// hop targets the same platform.
    /// </summary>
    IEnumerator Coroutine_TeleportToRandomPlatform(bool teleportOnlyToCurrentPlatform)
    {
        eScript.attackController.canAttack = false;
        eScript.attackController.DisableAttack();

        // Copy, so removing candidates never changes listPlatform itself.
        List<GameObject> listPlatformToTeleportTmp = new List<GameObject>(listPlatform);

        curQuickTeleportCount = 0;
        while (curQuickTeleportCount < maxQuickTeleportCount)
        {
            if (curQuickTeleportCount > 0)
            {
                yield return new WaitForSeconds(waitTimeBetweenQuickTeleports);
            }

            GameObject platformToTeleport = null;

            if (teleportOnlyToCurrentPlatform)
            {
                platformToTeleport = listPlatform[currentPlatformIndex];
            }
            else
            {
                while (listPlatformToTeleportTmp.Count > 0 && platformToTeleport == null)
                {
                    int randomIndex = Random.Range(0, listPlatformToTeleportTmp.Count);
                    // The comparison uses the boss's current y, which after a hop is three above
                    // the platform it landed on. For example, after landing on a platform at y 2
                    // the boss is at y 5, so a platform at y 4 is dropped and one at y 6 can be
                    // chosen.
                    if (transform.position.y < listPlatformToTeleportTmp[randomIndex].transform.position.y)
                    {
                        platformToTeleport = listPlatformToTeleportTmp[randomIndex];

                        listPlatformToTeleportTmp.Remove(platformToTeleport);
                        break;
                    }
                    else
                    {
                        listPlatformToTeleportTmp.Remove(listPlatformToTeleportTmp[randomIndex]);
                        continue;
                    }
                }
            }

            // No candidate left ends the sequence early; attacks are re-enabled below either way.
            if (platformToTeleport == null)
            {
                break;
            }

            // Called again after every wait, so enemy actions are cancelled right before the
            // departure, the move and the arrival.
            BeforeTeleport();

            eScript.sceneController.objectPool.GetObj_Effect(EffectType.PortalEnemy_Yellow, 1, transform.position.x, transform.position.y, transform.position.z + 0.01f);

            // One hop takes 0.25 s of effect, the departure animation, 0.5 s, the move, 0.25 s,
            // the arrival and another 0.5 s: about 1.5 s plus the pause between hops.
            yield return new WaitForSeconds(0.25f);

            eScript.anim.SetBool("portal_go_bool", true);
            eScript.anim.SetTrigger("portal_go");

            // Every hop except the first also spawns a random pickup.
            if (curQuickTeleportCount > 0)
            {
                pickupSpawner.SpawnRandom();
            }

            yield return new WaitForSeconds(0.5f);

            BeforeTeleport();

            transform.position = new Vector3(platformToTeleport.transform.position.x, platformToTeleport.transform.position.y + 3, transform.position.z);

            eScript.sceneController.objectPool.GetObj_Effect(EffectType.PortalEnemy_Yellow, 1, transform.position.x, transform.position.y, transform.position.z + 0.01f);

            yield return new WaitForSeconds(0.25f);

            BeforeTeleport();

            eScript.anim.SetBool("portal_go_bool", false);
            eScript.anim.SetTrigger("portal_come");

            curQuickTeleportCount++;

            yield return new WaitForSeconds(0.5f);

            platformToTeleport = null;
        }

        // Reached only when the coroutine finishes on its own. If it is stopped through
        // Coroutine_TeleportToRandomPlatform_Stop, canAttack stays false.
        eScript.attackController.canAttack = true;
        coroutine_TeleportToRandomPlatform = null;
    }

    /// <summary>
    /// Not tracked by any handle. It places the boss exactly at the target's x and y, with no
    /// three-unit lift, and keeps its own z.
    /// </summary>
    public void TeleportToObj(Transform teleportObj)
    {
        StartCoroutine(Coroutine_TeleportToObj(teleportObj));
    }

    IEnumerator Coroutine_TeleportToObj(Transform teleportObj)
    {
        BeforeTeleport();

        eScript.sceneController.objectPool.GetObj_Effect(EffectType.PortalEnemy_Yellow, 1, transform.position.x, transform.position.y, transform.position.z + 0.01f);

        yield return new WaitForSeconds(0.25f);

        eScript.anim.SetBool("portal_go_bool", true);
        eScript.anim.SetTrigger("portal_go");

        yield return new WaitForSeconds(0.5f);

        BeforeTeleport();

        transform.position = new Vector3(teleportObj.position.x, teleportObj.position.y, transform.position.z);

        eScript.sceneController.objectPool.GetObj_Effect(EffectType.PortalEnemy_Yellow, 1, transform.position.x, transform.position.y, transform.position.z + 0.01f);

        yield return new WaitForSeconds(0.25f);

        BeforeTeleport();

        eScript.anim.SetBool("portal_go_bool", false);
        eScript.anim.SetTrigger("portal_come");
    }

    void BeforeTeleport()
    {
        eScript.CancelActions_WithStop();
    }

    /// <summary>
    /// Applies the weight to each platform that has an Elevator; platforms without one are skipped.
    /// </summary>
    public void ChangeElevatorDefaultWeights(float weight)
    {
        foreach (GameObject obj in listPlatform)
        {
            Elevator elevator = obj.GetComponent<Elevator>();
            if (elevator == null)
            {
                continue;
            }

            elevator.DefaultWeight_Update(weight);
        }
    }

    /// <summary>
    /// Fires one straight coin bullet from 0.5 above the boss in the direction it faces, taken from
    /// the sign of its lossy x scale.
    /// </summary>
    public void CoinProjectile_Thin()
    {
        Bullet bul = eScript.sceneController.objectPool.GetObj_Bullet(BulletTypes.CoinsThin, transform.position.x, transform.position.y + 0.5f).GetComponent<Bullet>();
        Vector2 selectedPoint;
        if (transform.lossyScale.x < 0)
        {
            selectedPoint = new Vector2(transform.position.x - 1, transform.position.y);
        }
        else
        {
            selectedPoint = new Vector2(transform.position.x + 1, transform.position.y);
        }
        // The aim point is one unit to the side at the same height, so dir is always (-1, 0) or
        // (1, 0).
        Vector2 dir = (selectedPoint - (Vector2)transform.position).normalized;
        bul.direction = dir;
        bul.originObjPos = eScript.transform.position;

        if (dir.x > 0)
        {
            // Bullets moving right get a sprite y scale of -1; bullets moving left get 1.
            bul.spriteAnim.transform.localScale = new Vector3(bul.spriteAnim.transform.localScale.x, -1, bul.spriteAnim.transform.localScale.z);
        }
        else
        {
            bul.spriteAnim.transform.localScale = new Vector3(bul.spriteAnim.transform.localScale.x, 1, bul.spriteAnim.transform.localScale.z);
        }

        bul.ChangeToEnemyBullet_Start(true);
        eScript.sceneController.soundScript.Play_AD_CoinFire(transform.position);

        Coin_IgnoreColls(bul);
    }

    public void CoinProjectile_ZigZag()
    {
        StartCoroutine(Coroutine_CoinProjectile_ZigZag());
    }

    /// <summary>
    /// A volley allows one shot, or two when health is 700 or less. At health 650 the first call
    /// raises the count to 1 and is not the last shot; the second call raises it to 2 and is.
    /// Further calls exit at once until the counter is reset.
    /// </summary>
    IEnumerator Coroutine_CoinProjectile_ZigZag()
    {
        int maxBulletCount = 1;
        if (eScript.health <= 700)
        {
            maxBulletCount = 2;
        }

        if (zigzagBulletCount >= maxBulletCount)
        {
            yield break;
        }

        if (lvlPhaseEnded)
        {
            yield break;
        }

        zigzagBulletCount++;

        Bullet bul = eScript.sceneController.objectPool.GetObj_Bullet(BulletTypes.Coins, transform.position.x, transform.position.y).GetComponent<Bullet>();
        Vector2 selectedPoint;
        if (transform.lossyScale.x < 0)
        {
            selectedPoint = new Vector2(transform.position.x - 1, transform.position.y);
        }
        else
        {
            selectedPoint = new Vector2(transform.position.x + 1, transform.position.y);
        }
        Vector2 dir = (selectedPoint - (Vector2)transform.position).normalized;
        bul.direction = dir;
        bul.originObjPos = eScript.transform.position;

        if (dir.x > 0)
        {
            bul.spriteAnim.transform.localScale = new Vector3(bul.spriteAnim.transform.localScale.x, -1, bul.spriteAnim.transform.localScale.z);
        }
        else
        {
            bul.spriteAnim.transform.localScale = new Vector3(bul.spriteAnim.transform.localScale.x, 1, bul.spriteAnim.transform.localScale.z);
        }

        bul.spriteAnim.SetBool("zigzag", true);
        bul.ChangeToEnemyBullet_Start(true);

        // Every shot freezes movement, attacks and flipping. The last bullet's coroutine or
        // CoinProjectile_EnableEnemyControls turns them back on.
        eScript.SetCanMove(false);
        eScript.attackController.ChangeCanAttack(false);
        eScript.eyeScript.Set_CanFlip(false);
        eScript.sceneController.soundScript.Play_AD_CoinFire(transform.position);

        // Checked after the increment, so with a cap of 1 the first shot is already the last.
        bool lastBullet = zigzagBulletCount >= maxBulletCount;
        StartCoroutine(Coroutine_CoinProjectile_ZigZag_SingleBullet(bul, lastBullet));

        // On the last shot the attack is marked inactive and the tired animation starts after 0.33
        // s. Otherwise the attack stays active and fire_coins is triggered after 0.25 s to lead
        // into the next shot.
        if (lastBullet)
        {
            eScript.animScript.DisableColorFlash(ColorFlashTypes.NonBlockableMelee);
            eScript.attackController.attackActive = false;
            yield return new WaitForSeconds(0.33f);
            eScript.anim.SetBool("tired", true);
        }
        else
        {
            eScript.attackController.attackActive = true;
            yield return new WaitForSeconds(0.25f);
            eScript.anim.SetTrigger("fire_coins");

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Waits for the bullet's firstFrame flag, then sets a diagonal direction. On each physics step
    /// it reflects the vertical part at y 7.6 going up and at y 3.5 going down. It ends when the
    /// bullet deactivates, and for the last bullet it clears tired and restores controls. An early
    /// exit through lvlPhaseEnded skips that restore.
    /// </summary>
    IEnumerator Coroutine_CoinProjectile_ZigZag_SingleBullet(Bullet bullet, bool lastBullet)
    {
        Coin_IgnoreColls(bullet);

        if (lvlPhaseEnded)
        {
            yield break;
        }
        yield return new WaitUntil(() => bullet.firstFrame);
        if (lvlPhaseEnded)
        {
            yield break;
        }

        Vector2 zigzagDir = bullet.direction;
        bullet.originObjPos = eScript.transform.position;

        // Bullets facing right, or with zero x, start going right and up; bullets facing left
        // start going left and up.
        if (zigzagDir.x >= 0)
        {
            zigzagDir = new Vector2(0.5f, 0.5f);
        }
        else
        {
            zigzagDir = new Vector2(-0.5f, 0.5f);
        }

        bullet.Direction_Update(zigzagDir);

        while (bullet.gameObject.activeInHierarchy)
        {
            yield return new WaitForFixedUpdate();

            if (lvlPhaseEnded)
            {
                yield break;
            }

            bool changeDir = false;
            // A rising bullet that reaches y 7.6 turns to (±0.5, -0.5); a falling one that drops
            // below 3.5 turns back up. Each turn triggers a sprite animation and a small camera
            // shake.
            if (zigzagDir.y > 0)
            {
                if (bullet.transform.position.y >= 7.6f)
                {
                    changeDir = true;
                }
            }
            else
            {
                if (bullet.transform.position.y < 3.5f)
                {
                    changeDir = true;
                }
            }

            if (changeDir)
            {
                zigzagDir.y = zigzagDir.y * (-1);
                bullet.Direction_Update(zigzagDir);

                if (zigzagDir.y < 0)
                {
                    bullet.spriteAnim.SetTrigger("to_down");
                    eScript.sceneController.pScript.pAnim.CamShake_Hammer_WithMultiplier(Vector2.up, 0.01f, 0.5f);
                }
                else
                {
                    bullet.spriteAnim.SetTrigger("to_up");
                    eScript.sceneController.pScript.pAnim.CamShake_Hammer_WithMultiplier(Vector2.down, 0.01f, 0.5f);
                }
            }
        }

        if (lastBullet)
        {
            eScript.anim.SetBool("tired", false);

            eScript.SetCanMove(true);
            eScript.attackController.ChangeCanAttack(true);
            eScript.eyeScript.Set_CanFlip(true);
        }
    }

    #region Coin Spawner

    /// <summary>
    /// Stores the handle so that TeleportOutOfScene can stop the loop.
    /// </summary>
    public void Coroutine_CoinsSpawn_Start()
    {
        coroutine_CoinsSpawn = StartCoroutine(Coroutine_CoinsSpawn());
    }

    /// <summary>
    /// After a one-second delay it loops until stopped: pick a random spawn point, fire a long coin
    /// bullet, blink its warning sprite, then wait 3 s. Each cycle lasts about 4.2 s.
    /// </summary>
    IEnumerator Coroutine_CoinsSpawn()
    {
        yield return new WaitForSeconds(1f);

        while (true)
        {
            int randomIndex = Random.Range(0, listCoinSpawnPos.Count);
            Transform chosenPoint = listCoinSpawnPos[randomIndex];

            GameObject coinObj = eScript.sceneController.objectPool.GetObj_Bullet(BulletTypes.CoinsLong, chosenPoint.position.x, chosenPoint.position.y);
            Bullet bulletCoinScript = coinObj.GetComponent<Bullet>();

            Vector2 selectedPoint;
            Vector2 dir;

            // Points rotated about z fire straight down with an identity rotation. Unrotated
            // points fire sideways, with the bullet's up axis turned to face the direction of
            // travel.
            if (chosenPoint.rotation.normalized.z != 0)
            {
                selectedPoint = new Vector2(chosenPoint.position.x, chosenPoint.position.y - 1);
                dir = Vector2.down;

                bulletCoinScript.transform.rotation = Quaternion.identity;
            }
            else
            {
                bulletCoinScript.transform.rotation = Quaternion.Euler(bulletCoinScript.transform.rotation.eulerAngles.x, 0, bulletCoinScript.transform.rotation.z);

                if (chosenPoint.localScale.x < 0)
                {
                    selectedPoint = new Vector2(chosenPoint.position.x - 1, chosenPoint.position.y);
                }
                else
                {
                    selectedPoint = new Vector2(chosenPoint.position.x + 1, chosenPoint.position.y);
                }
                dir = (selectedPoint - (Vector2)chosenPoint.position).normalized;

                bulletCoinScript.transform.up = dir;
            }

            bulletCoinScript.direction = dir;
            bulletCoinScript.originObjPos = eScript.transform.position;

            bulletCoinScript.ChangeToEnemyBullet_Start(true);

            Coin_IgnoreColls(bulletCoinScript);

            // warningTime drops by 0.2 in the body and again in the iterator, so it goes 1, 0.6,
            // 0.2, -0.2. That gives three blinks of 0.4 s each.
            for (float warningTime = 1f; warningTime > 0f; warningTime -= 0.2f)
            {
                bulletCoinScript.srWarning.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.2f);
                warningTime -= 0.2f;

                bulletCoinScript.srWarning.gameObject.SetActive(false);
                yield return new WaitForSeconds(0.2f);
            }

            yield return new WaitForSeconds(3f);
        }
    }

    void Coroutine_CoinsSpawn_Stop()
    {
        if (coroutine_CoinsSpawn == null)
        {
            return;
        }

        StopCoroutine(coroutine_CoinsSpawn);
        coroutine_CoinsSpawn = null;
    }

    #endregion

    #region Without Reference (Animation vs)

    /// <summary>
    /// Lets the next zigzag volley fire again by zeroing the shot counter.
    /// </summary>
    public void CoinProjectile_ResetBulletCount()
    {
        zigzagBulletCount = 0;
    }

    /// <summary>
    /// Turns back on the movement, attacks and flipping that the zigzag shots froze.
    /// </summary>
    public void CoinProjectile_EnableEnemyControls()
    {
        eScript.SetCanMove(true);
        eScript.attackController.ChangeCanAttack(true);
        eScript.eyeScript.Set_CanFlip(true);
    }

    #endregion

    /// <summary>
    /// Runs once for each listed collider; an empty list leaves the bullet's collisions unchanged.
    /// </summary>
    void Coin_IgnoreColls(Bullet bullet)
    {
        for (int a = 0; a < listIgnoredColl_ForCoins.Count; a++)
        {
            bullet.dontGoThroughThings.IgnoreCollision(bullet.coll, listIgnoredColl_ForCoins[a], true);
        }
    }
}
