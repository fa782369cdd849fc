/// <summary>
/// Damage kinds; Electric is pinned at 10, apart from the others numbered 0 to 3.
/// </summary>
public enum DamageType
{
    Default,
    Melee,
    Hammer,
    RangedWeapon,
    Electric = 10
}
