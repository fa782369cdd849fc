/// <summary>
/// Groups projectile kinds into numeric bands: plain bullets from 0, fire punches from 20, weapon
/// bullets from 50, arrows from 60, obstacles and coins from 70, and throwables at 80. Empty sits
/// at 999, clear of every band.
/// </summary>
public enum BulletTypes
{
    Pistol = 0,
    Shotgun,
    ShotgunBig,
    Rifle,
    Arrow,
    Boomerang,
    Revolver,
    StickyBomb,

    FirePunch = 20,
    FirePunch_Mid,
    FirePunch_Big,

    Weapon_Pistol = 50,
    Weapon_Shotgun,
    Weapon_Revolver,

    Projection_Arrow = 60,
    Bomb_Arrow,
    Bomb_Arrow_Following,

    BeamObstacle = 70,
    Coins,
    CoinsLong,
    CoinsThin,
    AnomalyCoin,
    Slime,

    ThrowableObj = 80,

    Boomerang_Lesser = 90,

    Shell_Pistol = 100,

    Empty = 999
}
