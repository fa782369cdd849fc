/// <summary>
/// Kind of hit an enemy takes or deals. Any is zero and matches every kind in a hit trigger.
/// </summary>
public enum AttackType
{
    Any,
    Melee,
    Ranged,
    Explode,
    Poison
}
