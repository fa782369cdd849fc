/// <summary>
/// Names visual effects in numeric bands, mostly by tens: explosions 0, hits 10, landings 20,
/// parries 40, portals 90 to 99, enemy changes 100, falls and crushes 120, coins 160, fire punches
/// 220 and slime 240, up to NoEffect at 999. A member with no explicit value takes the previous
/// value plus one, so ExplodeEffectSmall is 1 and Boomerang_Electric2 is 211.
/// </summary>
public enum EffectType
{
    ExplodeEffect = 0,
    ExplodeEffectSmall,
    HitEffect = 10,
    HitEffect2,
    LandEffect = 20,
    LandEffect_Antagonist = 21,
    MuzzleEffect_Shotgun = 30,
    ParryBulletEffect = 40,
    ParryMeleeEffect = 41,

    BulletHit_ShotgunBig = 65,

    BreakObj = 80,

    PortalEnemy = 90,
    PortalEnemy_Yellow = 91,
    PortalHand = 92,

    Portal_TimeBreak = 99,

    EnemyMerge = 100,
    EnemyTransform = 105,

    Stun = 110,

    PlatformFall_Wide = 120,
    PlatformFall_Small = 121,
    Crush_Left = 122,
    Crush_Right = 123,
    Crush_HandOfBoss = 124,

    ElectricHit = 130,

    VenomSmoke = 150,

    Coin_ToPlayer = 160,
    Coin_Fall = 161,
    Hammer_ComboFinisher = 170,
    HammerKatana_ComboFinisher = 171,

    AnomalyPower_Wrestler = 175,
    AnomalyPower_CoinExplodeEffect = 176,
    Sparkles = 180,
    Cut = 190,

    TeleportQuick = 200,

    Boomerang_Electric = 210,
    Boomerang_Electric2,

    FirePunch_Explode = 220,
    FirePunch_Explode_Mid = 221,
    FirePunch_Explode_Big = 222,

    LaunchEffect_Antagonist = 231,

    SlimeUp_Obstacle_Break = 240,
    Slime_Vanish = 241,

    RangedCombo = 250,

    NoEffect = 999
}
