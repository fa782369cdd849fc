/*
 * Controls a gravity-switching boss across scene phases. When the serialized phase is above 1,
 * Start runs a timed intro: it locks control, frames the camera, hands the camera to the player,
 * plays the gravity-change effect, then releases control and activates the listed enemies.
 * NewPhase ends the scene instead: it freezes the player, boss and listed enemies, reframes the
 * camera on the boss and fades out. It then starts endless shake and explosion loops that grow
 * stronger and faster, and loads the next level after five seconds.
 */
using System.Collections;
using UnityEngine;

public class BossFunctions_GravityAnomaly : MonoBehaviour, IBossFunctions
{
    [Header("Phase")]
    [SerializeField] int phase;

    [Header("Metal Piece")]
    [SerializeField] Transform metalPieceHolder; // Will help to cancel rotation of metal piece if object is flipped
    [SerializeField] GameObject metalPiece;

    // Component
    Enemy eScript;
    BossAnimation_GravityAnomaly bossAnim;
    Player pScript;
    private void Awake()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        pScript = player.GetComponent<Player>();
        eScript = GetComponent<Enemy>();
        bossAnim = eScript.animScript.GetComponent<BossAnimation_GravityAnomaly>();
    }
    private void Start()
    {
        CheckPhaseOnSceneLoad();
    }
    #region Phase
    public void NewPhase(int phase)
    {
        this.phase = phase;
        pScript.ControlEnabled(false);
        eScript.attackController.DisableAttack();
        eScript.anim.SetTrigger("attack_cancel_hit");
        eScript.SetControlEnabled(false);
        // Hide hp
        foreach (var item in eScript.sceneController.portalScript.enemyCheckListScript)
        {
            item.SetControlEnabled(false);
            item.eCanvas.Health_Hide();
        }
        // Cam
        eScript.sceneController.camScript.ChangeCamBorderBottom(-50);
        eScript.sceneController.camScript.ChangeCamBorderUp(50);
        eScript.sceneController.camScript.ChangeCamBorderLeft(-50);
        // Only phases 2 and 3 set the right border; any other value keeps the right border it had.
        if (phase == 2)
            eScript.sceneController.camScript.ChangeCamBorderRight(-26.2f);
        else if (phase == 3)
            eScript.sceneController.camScript.ChangeCamBorderRight(-32.5f);
        eScript.sceneController.camScript.target = gameObject;
        eScript.sceneController.camScript.ZoomPermanent_Basic(6);
        eScript.sceneController.camScript.ChangeCamTargetDiffX(0);
        // Gravity change sound
        bossAnim.Sound_Play_BossGravityAnomaly_GravityChange();
        // Fade
        eScript.sceneController.uiController.fadeAnim.SetTrigger("ga_fade_out");
        //  Level change
        // Shake
        StartCoroutine(Coroutine_ShakeLevel());
        // Explode
        StartCoroutine(Coroutine_ExplodeLevel());
        // Next level
        StartCoroutine(Coroutine_NextLevel());
    }
    /// <summary>
    /// Shakes every half second. The amount starts at 0.025 and rises by 0.01 while under 0.155, so
    /// it levels off after about thirteen shakes. The loop has no exit of its own.
    /// </summary>
    private IEnumerator Coroutine_ShakeLevel()
    {
        float shakeAmount = 0.025f;
        while (true)
        {
            yield return new WaitForSeconds(.5f);
            eScript.sceneController.camShakeScript.ShakeIt(10, shakeAmount, Vector2.zero);
            if(shakeAmount<0.155f)
                shakeAmount += 0.01f;
        }
    }
    private IEnumerator Coroutine_ExplodeLevel()
    {
        // The wait drops by 0.1 from 0.8 while above 0.25, giving 0.8, 0.7 and so on to 0.3, then
        // about 0.2 for every later explosion.
        float waitTime = 0.8f;
        while (true)
        {
            yield return new WaitForSeconds(waitTime); // Decreasing eventually
            try
            {
                // Explosions land at random within 4 units left or right and 2 units up or down of
                // the boss.
                Vector2 explosionPos = new Vector2(Random.Range(transform.position.x - 4, transform.position.x + 4), Random.Range(transform.position.y - 2, transform.position.y + 2));
                GameObject explode = eScript.sceneController.objectPool.GetObj_Effect(EffectType.ExplodeEffect, 1, explosionPos.x, explosionPos.y, -5.9f);
                eScript.sceneController.soundScript.Play_Explode(explode.transform.position);
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.Message, gameObject);
            }
            if(waitTime>0.25f)
                waitTime -= 0.1f;
        }
    }
    private IEnumerator Coroutine_NextLevel()
    {
        yield return new WaitForSeconds(5);
        eScript.sceneController.Scene_NextLevel();
    }
    #endregion
    #region Events
    private void CheckPhaseOnSceneLoad()
    {
        // Phase 1 or lower gets no intro and keeps normal control.
        if (phase <= 1)
            return;
        pScript.ControlEnabled(false);
        StartCoroutine(Coroutine_CheckPhaseOnSceneLoad());
    }
    /// <summary>
    /// Timeline after Start: boss control off at 0.1 s, camera framing at 1.1 s, camera handed to
    /// the player with the rotate effect and sound at 2.6 s, control back at 3.6 s, enemies
    /// activated at 4.1 s.
    /// </summary>
    private IEnumerator Coroutine_CheckPhaseOnSceneLoad()
    {
        yield return new WaitForSeconds(.1f);
        eScript.SetControlEnabled(false);
        yield return new WaitForSeconds(1);
        // Cam => zoom in
        if (phase == 2)
        {
            eScript.sceneController.camScript.ChangeCamBorderUp(3);
            eScript.sceneController.camScript.ChangeCamBorderLeft(-47);
            eScript.sceneController.camScript.ChangeCamBorderRight(-35);
        } else
        {
            eScript.sceneController.camScript.ChangeCamBorderUp(2);
            eScript.sceneController.camScript.ChangeCamBorderLeft(-55);
            eScript.sceneController.camScript.ChangeCamBorderRight(-28);
        }
        eScript.sceneController.camScript.ChangeCamBorderBottom(-7);
        eScript.sceneController.camScript.ZoomPermanent_Basic(15);
        eScript.sceneController.camScript.ChangeCamTargetDiffX(2.5f);

        yield return new WaitForSeconds(1.5f);
        // Cam => change target to player
        eScript.sceneController.camScript.target = eScript.sceneController.player;
        // Play new phase effect
        eScript.sceneController.anim.SetTrigger("rotate_180to0");
        eScript.sceneController.soundScript.Play_GravityChange();

        yield return new WaitForSeconds(1);
        // Enable movement
        if (phase == 3)
            // High slope
            eScript.transform.parent.GetComponent<Animator>().enabled = true;
        pScript.ControlEnabled(true);
        eScript.SetControlEnabled(true);

        yield return new WaitForSeconds(.5f);
        // Activate enemies
        foreach (Enemy item in eScript.sceneController.portalScript.enemyCheckListScript)
            item.gameObject.SetActive(true);
    }
    public void BreakMetalPiece()
    {
        // The check reads the player's scale, not this object's. When the player faces negative X,
        // the holder is turned 180 degrees about Y with Z scale -1; otherwise it is left as it is.
        if (pScript.transform.localScale.x < 0)
        {
            metalPieceHolder.localRotation = Quaternion.Euler(0, 180, 0); // cancel rotation
            metalPieceHolder.localScale = new Vector3(1, 1, -1);
        }
        metalPiece.SetActive(true);
        eScript.explode.DisableChild();
        eScript.CancelActions();
    }
    #endregion
}
