/*
 * Damage hitbox that, while enabled, switches its collider off and on every 0.1 seconds so
 * OnTriggerEnter2D fires again for enemies still inside it, hitting them repeatedly. Each hit on
 * an on-screen EnemyTrigger in layer 26 applies shield-adjusted damage and makes an enemy that is
 * not stunned turn toward the player. It then knocks the enemy back and plays blood, sound, shake
 * and bar-fill feedback.
 */
using System.Collections;
using UnityEngine;

public class ShieldAttackObj : MonoBehaviour
{
    [Header("Damage")]
    [SerializeField] [Range(0, 50)] private int damage;

    [Header("Force")]
    public Vector2 forceUnit;

    [Header("Shake")]
    [Range(0f, 0.1f)] public float shakeAmountUnit;
    [Range(0f, 1f)] public float shakeDuration;

    [Header("Parent")]
    [SerializeField] private Player player;

    private BoxCollider2D coll;
    private Coroutine coroutine_Attack;

    private void OnEnable()
    {
        SetInitials();
        coll.enabled = true;

        Coroutine_Attack_Start();
    }

    private void OnDisable()
    {
        Coroutine_Attack_Stop();
    }

    private void SetInitials()
    {
        if (coll != null)
            return;

        coll = GetComponent<BoxCollider2D>();
    }

    private void Coroutine_Attack_Start()
    {
        Coroutine_Attack_Stop();
        coroutine_Attack = StartCoroutine(Coroutine_Attack());
    }

    private void Coroutine_Attack_Stop()
    {
        if (coroutine_Attack == null)
            return;

        StopCoroutine(coroutine_Attack);
        coroutine_Attack = null;
    }

    /// <summary>
    /// A 0.2 second scaled cycle: off at 0.1 and back on at 0.2, so an enemy standing inside is hit
    /// about five times a second.
    /// </summary>
    private IEnumerator Coroutine_Attack()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            coll.enabled = false;

            yield return new WaitForSeconds(0.1f);
            coll.enabled = true;
        }
    }

    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        Vector3 screenPos = Camera.main.WorldToViewportPoint(_coll.transform.position);
        // A 0.1 viewport margin: an enemy at x = 1.05 can still be hit, one at 1.2 is ignored.
        if (screenPos.x < -0.1f || screenPos.x > 1.1f || screenPos.y < -0.1f || screenPos.y > 1.1f)
            return;

        if (_coll.gameObject.layer == 26)
        {
            if (_coll.gameObject.CompareTag("EnemyTrigger") == false)
                return;

            GameObject eGameObject = _coll.gameObject.GetComponent<EnemyTrigger>().eScript.gameObject;
            Enemy eScript = eGameObject.GetComponentInParent<Enemy>();

            if (eScript.immuneToDamage == true)
                return;

            Vector2 playerForce = forceUnit;

            // The enemy's shield reduces the damage dealt, but the knockback in PlayerHit uses the
            // raw damage.
            float incomingDamage = eScript.eShield.GetAfterShieldDamage(damage);

            eScript.TakeDamage(incomingDamage, true, 0f, false, false, false, false);

            if (eScript.health > 0f && eScript.eyeScript.seingPlayer == false && eScript.stunActive == false)
            {
                eScript.eyeScript.SeePlayer();

                // Flips an enemy whose x scale has the same sign as this object's parent.
                if (transform.parent.localScale.x < 0f && eGameObject.transform.localScale.x < 0f || transform.parent.localScale.x > 0f && eGameObject.transform.localScale.x > 0f)
                    eScript.Flip(0.1f);
            }

            int scaleX = 1;
            if (player.transform.localScale.x < 0f)
                scaleX = -1;

            eScript.PlayerHit(scaleX, damage, playerForce, AttackType.Ranged, true);

            player.sceneController.soundScript.PlayHitMarker();
            player.sceneController.bloodEffectController.CreateBloodParticle(BloodEffectType.Particle180, scaleX < 0 ? -1 : 1, eGameObject.transform.position.x, eGameObject.transform.position.y + 0.5f, damage);

            HitFeedback(damage);
            eScript.eCanvas.TakeDamageBulletEffect();

            player.sceneController.pScript.dodgeAttackController.BarFill_Low();
        }
    }

    public void HitFeedback(float damage)
    {
        player.sceneController.pScript.SlowTimeIncreaseOnKill();
        // Shake grows with damage: an amount unit of 0.02 and 10 damage give 0.2.
        player.sceneController.camShakeScript.ShakeIt(shakeDuration, shakeAmountUnit * damage, Vector2.zero);
    }
}
