using UnityEngine;

/// <summary>
/// The dodge attack (equipment DodgeAttack): parries and shield-bash hits fill a bar, and the first
/// dodge with a full bar leaves a venom cloud (VenomDodgeAttack) that poisons enemies. Lives on a
/// child of the player.
/// </summary>
public class DodgeAttackController : MonoBehaviour
{
    [Header("Bar")]
    [SerializeField] [Range(0f, 100f)] private float barMax = 100f;
    [SerializeField] [Range(0f, 100f)] private float barFillValue_Low = 10f;
    [SerializeField] [Range(0f, 100f)] private float barFillValue_Medium = 25f;

    [Header("Upgrade")]
    [Tooltip("Poison time multiplier once the parry poison upgrade is bought.")]
    [SerializeField] [Range(1f, 5f)] private float poisonTimeMultiplier_Upgrade = 1.5f;

    /// <summary>
    /// Enemy.Coroutine_PoisonRecover multiplies its poison time by this.
    /// </summary>
    [HideInInspector] public float dodgeAttackAddPoisonTimeMultiplier = 1f;

    private float barCur;
    private Player pScript;

    private void Awake()
    {
        SetInitials();
    }

    private void SetInitials()
    {
        if (pScript != null)
            return;

        pScript = GetComponentInParent<Player>();
        UpdateWithUpgradeData();
    }

    public void UpdateWithUpgradeData()
    {
        dodgeAttackAddPoisonTimeMultiplier = 1f;

        if (SaveSystem.Load_Upgrade().HasUpgrade(UpgradeItemType.Shield_Parry_Poison))
            dodgeAttackAddPoisonTimeMultiplier = poisonTimeMultiplier_Upgrade;
    }

    public void BarFill_Low()
    {
        BarFill_Increase(barFillValue_Low);
    }

    public void BarFill_Medium()
    {
        BarFill_Increase(barFillValue_Medium);
    }

    private void BarFill_Increase(float value)
    {
        // Without the equipment the bar does not charge at all.
        if (!SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.DodgeAttack))
            return;

        barCur = Mathf.Min(barCur + value, barMax);
    }

    private bool IsReady()
    {
        return SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.DodgeAttack) && barCur >= barMax;
    }

    /// <summary>
    /// Called by the player when a dodge starts; spends a full bar on a venom cloud at the player's
    /// feet, facing the dodge.
    /// </summary>
    public bool DodgeAttack()
    {
        SetInitials();

        if (!IsReady())
            return false;

        barCur = 0f;

        int dir = pScript.cController.IsFacingRight() ? 1 : -1;
        pScript.sceneController.objectPool.GetObj_UniqueAttack(UniqueAttackType.VenomDodge, dir, pScript.transform.position.x, pScript.transform.position.y);
        pScript.sceneController.soundScript.Play_VenomSmoke_Begin(pScript.transform.position);
        pScript.pCanvas.ApplyEffectWithTime(EffectTypes.VenomDodge, "", 0f);

        return true;
    }
}
