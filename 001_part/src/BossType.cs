/// <summary>
/// None is zero and so the default: an enemy that is not a boss.
/// </summary>
public enum BossType
{
    None,
    AlphaShotgun,
    Artist,
    GravityAnomaly,
    Wrestler
}
