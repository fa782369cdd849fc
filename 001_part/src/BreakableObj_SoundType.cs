/// <summary>
/// Names the sound kinds for breakable objects; NoSound is pinned at 99, apart from the rest.
/// </summary>
public enum BreakableObj_SoundType
{
    Default,
    Bin,
    Jukebox,
    VendingMachine,
    Arcade,
    TimeStone,
    NoSound = 99
}
