/// <summary>
/// Music tracks grouped by number: area themes 8 to 14, numbered tracks 21 to 32, fights 81 to 85,
/// and NoMusic at 99. Each numbered track is 20 plus its number, so Track6 is 26.
/// </summary>
public enum MusicType
{
    Empty = 0,

    Bar = 8,

    Roof = 9,
    Metro = 10,
    EscapeChase = 11,
    Prison = 12,
    Station = 13,
    BarDark = 14,

    Track1 = 21,
    Track2 = 22,
    Track6 = 26,
    Track10 = 30,
    Track12 = 32,

    WrestlerFight = 81,
    GravityAnomalyFight = 82,
    DragonHunt = 83,
    DoubleSlit = 84,
    WakeTheFallen = 85,

    NoMusic = 99
}
