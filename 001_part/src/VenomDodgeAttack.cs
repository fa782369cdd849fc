/*
 * Pooled venom cloud from a dodge attack. When enabled, it waits one frame, restores the collider
 * size, switches the collider on and spawns one smoke effect; after 1.5 seconds it returns itself
 * to the object pool. Any enemy trigger that enters it gets poison applied.
 */
using System.Collections;
using UnityEngine;

public class VenomDodgeAttack : MonoBehaviour
{
    [Header("Component")]
    [SerializeField] private BoxCollider2D attackCol;

    private Vector2 defaultAttackSize;
    private Coroutine coroutine_Attack;
    private float venomSmokeDistanceEffectLimit = 1.25f;

    [HideInInspector] public SceneController sceneController;
    void Awake()
    {
        defaultAttackSize = attackCol.size;
    }

    void SetInitials()
    {
        if (sceneController != null)
            return;

        GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCamera.GetComponent<SceneController>();
    }

    void OnEnable()
    {
        SetInitials();

        // The guard keeps a second coroutine from starting; the handle is cleared when the
        // coroutine ends or in BackToObjPool.
        if (coroutine_Attack == null)
            coroutine_Attack = StartCoroutine(Coroutine_Attack());
    }

    void OnDisable()
    {
        attackCol.enabled = false;
    }

    IEnumerator Coroutine_Attack()
    {
        yield return null;

        // The size saved in Awake is restored on each use of the pooled object.
        attackCol.size = defaultAttackSize;

        attackCol.enabled = true;
        CreateSmokeEffect(1);

        yield return new WaitForSeconds(1.5f);
        BackToObjPool();

        coroutine_Attack = null;
    }

    /// <summary>
    /// A count of 1 puts the smoke at this object. Higher counts place it 1.25 × count units ahead
    /// of the player's facing, at the player's y + 0.35; count 2 facing left gives x − 2.5.
    /// </summary>
    void CreateSmokeEffect(int smokeCount)
    {
        if (smokeCount == 1)
        {
            sceneController.objectPool.GetObj_Effect(EffectType.VenomSmoke, this.transform.lossyScale.x > 0f ? 1 : -1, this.transform.position.x, this.transform.position.y, -1.86f);
            return;
        }

        float referenceX = this.transform.position.x;
        if (sceneController.pScript.cController.IsFacingRight() == true)
            referenceX += venomSmokeDistanceEffectLimit * smokeCount;
        else
            referenceX -= venomSmokeDistanceEffectLimit * smokeCount;

        sceneController.objectPool.GetObj_Effect(EffectType.VenomSmoke, this.transform.lossyScale.x > 0f ? 1 : -1, referenceX, sceneController.player.transform.position.y + 0.35f, -1.86f);
    }

    void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.CompareTag("EnemyTrigger") == false)
            return;

        EnemyTrigger eTrigger = _coll.gameObject.GetComponent<EnemyTrigger>();
        Enemy eScript = eTrigger.eScript;

        // Triggers that have no enemy attached are ignored.
        if (eScript == null)
            return;

        eScript.Poison_Apply();
    }

    /// <summary>
    /// Stops the coroutine first, so a later re-enable from the pool starts a fresh one.
    /// </summary>
    public void BackToObjPool()
    {
        SetInitials();

        if (coroutine_Attack != null)
        {
            StopCoroutine(coroutine_Attack);
            coroutine_Attack = null;
        }

        sceneController.objectPool.ObjectDisableBackToList(this.gameObject, UniqueAttackType.VenomDodge);
    }
}
