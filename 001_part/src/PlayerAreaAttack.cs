/*
 * Spawns pooled hammer and anomaly effects offset by the player's facing, and applies electric
 * damage or an anomaly-gravity knock-up to single enemies. Each spawn mirrors its x offset and
 * facing sign by the player's direction. The gravity path scales stagger and launch force by
 * distance, an upgrade value and enemy weight.
 */
using UnityEngine;

public class PlayerAreaAttack : MonoBehaviour
{
    [Header("Values")]
    [SerializeField] [Range(0f, 100f)] private float damage;

    [Header("Component")]
    [SerializeField] ElectrifiedObj electrifiedObj;

    [Header("Parent")]
    [SerializeField] private Player player;


    public void HammerAreaAttack_Activate_Front()
    {
        int playerFacing = 1;
        if (!player.cController.IsFacingRight()) { playerFacing = -1 * playerFacing; }

        // The facing sign mirrors both the effect and its x offset, e.g. facing left places it
        // 3.15 units to the left.
        player.sceneController.objectPool.GetObj_Effect
            (EffectType.HammerKatana_ComboFinisher, playerFacing, transform.position.x + 3.15f * playerFacing, transform.position.y + 0.35f, -2.1f);
    }

    public void HammerAreaAttack_Activate_FrontAndBack()
    {
        int playerFacing = 1;
        if (!player.cController.IsFacingRight()) { playerFacing = -1 * playerFacing; }

        player.sceneController.objectPool.GetObj_Effect
            (EffectType.Hammer_ComboFinisher, playerFacing, transform.position.x + 2.65f * playerFacing, transform.position.y, -2.1f);

        // The second effect faces the opposite way and sits behind the player.
        player.sceneController.objectPool.GetObj_Effect
            (EffectType.Hammer_ComboFinisher, -playerFacing, transform.position.x - 1.5f * playerFacing, transform.position.y, -2.1f);
    }

    public void AnomalyPowerEffect_Wrestler()
    {
        int playerFacing = 1;
        if (!player.cController.IsFacingRight()) { playerFacing = -1 * playerFacing; }

        player.sceneController.objectPool.GetObj_Effect
            (EffectType.AnomalyPower_Wrestler, playerFacing, transform.position.x + 3.3f * playerFacing, transform.position.y + 0.7f, -2.1f);
    }

    public void DamageToEnemy(Enemy eScript)
    {
        if (eScript == null) { return; }

        //Spawn electric effect over enemy
        GameObject effectInstance = eScript.sceneController.objectPool.GetObj_Effect(EffectType.ElectricHit, 1, eScript.effectOnChar.transform.position.x, eScript.effectOnChar.transform.position.y, -5.9f);
        // The effect is registered with the enemy's attachment point so it is handled when that
        // object is disabled.
        eScript.effectOnChar.Add_DetachOnDisable(effectInstance);

        //Cancel enemy actions
        eScript.CancelActions_WithHit();

        // Health and stamina damage apply only to living enemies; action cancelling and the sound
        // apply to every non-null enemy.
        if (eScript.health > 0)
        {
            //Damage health and stagger
            eScript.BlastDamage(damage, transform.position, Vector2.zero, false, false);             //transform.position vs player's
            eScript.StaminaDamage(damage);    //First stagger fight effect count
        }

        player.sceneController.soundScript.Play_EnemyDamaged_Electric(eScript.transform.position);
    }

    //

    public void DamageToEnemy_Gravity(Enemy eScript)
    {
        if (eScript == null) { return; }

        int dirActive = 1;
        if (eScript.transform.position.x < transform.position.x) { dirActive = -1; }

        float dist = Vector2.Distance(transform.position, eScript.transform.position);

        // Distance is clamped to 2..5 and then pulled toward 2, e.g. distance 4 with no upgrade
        // loses (4-2)*0.5 = 1, giving 3, which is above 2.75, so no stagger; distance 3 gives 2.5
        // and staggers.
        if (dist < 2) { dist = 2; }
        if (dist > 5) { dist = 5; }

        //Gravity power effect on enemy
        float upgradeBonus = 0;
        if (player.sceneController.upgradeData.GetUpgradeValue_AnomalyBat_Gravity_Value() > 0)
        {
            upgradeBonus = 0.1f;
        }

        float value = (dist - 2f) * (0.5f + upgradeBonus);
        dist -= value;

        if (dist <= 2.75f + upgradeBonus)           //2.5f + 0.25f
        {
            eScript.StaminaDamage(100f);
        }

        //Natural gravity effect on enemy
        if (eScript.type != EnemyType.FlyingRobot && eScript.type != EnemyType.DroneWatcher)
        {
            eScript.onNaturalFly = true;
        }

        // Heavier enemies fly less, e.g. weight 50 gives value 5 and flyValue (25/6)/dist*0.75; a
        // smaller clamped distance gives a larger launch.
        value = (eScript.weight.weight - 30f) * 0.25f;
        float flyValue = ((30f - value) / 6f) / dist * 0.75f;                //normal value: ((30f - value) / 6f) / dist

        bool isGravityInverted = eScript.rBody.gravityScale < 0;

        if (eScript.type == EnemyType.Boss)
        {
            // Gravity-anomaly bosses get the stagger and natural-fly changes above but no launch
            // force.
            if(eScript.bossType == BossType.GravityAnomaly) { return; }
        }

        // The vertical impulse is flipped when the enemy's gravity scale is negative, so the
        // launch always pushes against its gravity.
        eScript.rBody.AddForce(new Vector2(13 * dirActive * flyValue, 40 * flyValue * (isGravityInverted ? -1 : 1)), ForceMode2D.Impulse);
    }

    public void ElectrifiedObj_Set(bool state) { electrifiedObj.gameObject.SetActive(state); }
}
