/// <summary>
/// Serializable melee attack kinds, from basic melee to the three anomaly powers.
/// </summary>
[System.Serializable]
public enum MeleeAttackType
{
    Melee = 0,
    Hammer,
    Shield,
    AnomalyPower_Wrestler,
    AnomalyPower_Gravity,
    AnomalyPower_Coin
}
