/// <summary>
/// Save keys for equipment and unlocks; unpinned members follow the previous value, so
/// Hammer_Combo2 is 7 and Dodge_Combo_Tip1 is 18.
/// </summary>
public enum SaveData_Equipment_Key
{
    Boomerang = 0,
    Hammer = 1,
    Shield = 2,
    DodgeAttack = 3,
    ShieldAttack = 4,
    RangedWeapon = 5,
    Hammer_Combo = 6,
    Hammer_Combo2,
    Hammer_Combo3,
    Ranged_Combo = 10,
    Boomerang2 = 15,
    Boomerang_Electric = 16,
    Dodge_Combo = 17,
    Dodge_Combo_Tip1,

    AnomalyPower_Gravity = 20,
    AnomalyPower_Wrestler,
    AnomalyPower_Coin,
    Empty = 999
}
