/// <summary>
/// Unique attack kinds; its only member, VenomDodge, is 0.
/// </summary>
public enum UniqueAttackType
{
    VenomDodge
}
