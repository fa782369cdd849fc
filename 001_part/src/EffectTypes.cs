/// <summary>
/// Hit and status outcomes numbered from 0; Custom is 98 and Empty is 99.
/// </summary>
public enum EffectTypes
{
    Hit,
    Stun,
    Fire,
    Ice,
    Lightning,
    Poison,
    Bleed,
    Block,
    Parry,
    ShieldBreak,
    Kill,
    TakeDamage,
    TakeHealth,
    VenomDodge,
    ShieldBeam,

    Custom = 98,
    Empty = 99
}
