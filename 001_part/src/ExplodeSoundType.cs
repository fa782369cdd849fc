/*
 * Explosion sound kinds; Single_1 restates its implicit value 6 explicitly, and NoSound is 99.
 */
using UnityEngine;

public enum ExplodeSoundType
{
    Default,
    Bomb,
    Boomer,
    GAnomaly,
    BombTarget,
    ExplodeWithoutBlood,
    Single_1 = 6,
    NoSound = 99,
}
