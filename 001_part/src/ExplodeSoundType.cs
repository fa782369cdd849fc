using UnityEngine;

/// <summary>
/// NoSound is 99; the rest run from zero.
/// </summary>
public enum ExplodeSoundType
{
    Default,
    Bomb,
    Boomer,
    GAnomaly,
    BombTarget,
    ExplodeWithoutBlood,
    NoSound = 99,
}
