/// <summary>
/// NoEffect is zero and so the default: an effect animation that leaves no blood.
/// </summary>
public enum BloodEffectType
{
    NoEffect,
    Particle180,
    Particle360,
    Spill
}
