/// <summary>
/// Serializable upgrade kinds in numeric bands: health at 1 and 2, melee in the 10s, ranged weapons
/// in the 20s and 30s, boomerang in the 40s and shield in the 50s. Effect, critical, emotion and
/// anomaly power groups follow, with Item and Equipment at 200 and 201.
/// </summary>
[System.Serializable]
public enum UpgradeItemType
{
    /// <summary>
    /// Empty is 0, so an unset field of this type reads as Empty.
    /// </summary>
    Empty = 0,
    Health = 1,
    Health_Piece = 2,
    Melee_Damage = 10,
    Melee_Damage_2 = 11,
    Melee_Speed = 15,
    Melee_Speed_2 = 16,

    RangedWeapon_Damage = 20,
    RangedWeapon_Damage_2 = 21,
    RangedWeapon_Damage_3 = 22,
    /// <summary>
    /// Later tiers of the same stat step up by one, as with ClipSize at 25, 26 and 27.
    /// </summary>
    RangedWeapon_ClipSize = 25,
    RangedWeapon_ClipSize_2 = 26,
    RangedWeapon_ClipSize_3 = 27,
    Pistol_Poison = 30,
    Shotgun_Poison = 31,
    Magnum_Piercing = 32,
    Shotgun_Accuracy = 33,
    Magnum_Electric = 34,

    Boomerang_Cooldown = 40,
    Boomerang_Cooldown_2 = 41,
    Boomerang_ClipSize = 43,
    Boomerang_DamageIncreaseByHit = 46,
    Boomerang_ElectricSize = 47,
    Boomerang_HitCount = 48,

    Shield_Parry_Damage = 51,
    Shield_Parry_Electric = 52,
    Shield_Parry_Poison = 53,

    Coin_DropMultiplier = 60,
    AmmoDropChance = 75,

    PoisonGas_OnHammerLaunch = 80,
    PoisonGas_OnBoomerangHit = 82,

    AB_StaffDamage = 91,
    AB_SwordDamage = 92,
    AB_HammerDamage = 93,

    RangedDamage_OnHealthDrop = 100,
    RangedDamage_OnLastBullet = 101,

    Critical_Melee = 110,
    Critical_Ranged = 111,

    Ranged_ComboFinisher_MultiplierIncrease = 120,

    Emotion_Coin = 130,
    Emotion_HealthPiece = 131,

    AP_Cooldown = 140,
    AP_GravityRange = 141,
    AP_WrestlerDamage = 142,
    AP_CoinDamage = 143,

    /// <summary>
    /// Item and Equipment sit apart at 200 and 201, past every upgrade band.
    /// </summary>
    Item = 200,
    Equipment = 201


}
