/// <summary>
/// Serializable enemy kinds; Boomer jumps to 9, so no member has 7 or 8, and Boss is 50.
/// </summary>
[System.Serializable]
public enum EnemyType
{
    Empty = 0,
    Melee,
    Pistol,
    Shotgun,
    PistolSpeedy,
    ShotgunSpeedy,
    Basic,
    Boomer = 9,
    FlyingRobot,
    Fly,
    Imposter,
    DroneWatcher,

    Boss = 50
}
