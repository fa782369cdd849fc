/// <summary>
/// Lists level identifiers, one member per level, across metro, bar, roof, skyscraper, elevator and
/// prison areas. Empty takes 0 and the levels count up from 1, so any value stored as a number
/// depends on this order.
/// </summary>
public enum ChestLevelType
{
    Empty,
    Lvl_Metro = 1,
    Lvl_Metro3,
    Lvl_Metro_Cinematic,
    Lvl_Metro4,
    Lvl_Metro4_2,
    Lvl_Bar1_3,
    Lvl_Bar1_4,
    Lvl_Bar5,
    Lvl_Bar6,
    Lvl_Bar7,
    Lvl_Bar9,
    Lvl_Roof_ProjectileBtn2,
    Lvl_Roof10,
    Lvl_Roof11,
    Lvl_Skyscrapper_BombPlatform,
    Lvl_Skyscrapper3,
    Lvl_Elevator_PuzzlePlatform1,
    Lvl_Skyscrapper4,
    Lvl_Bar_2nd,
    Lvl_Bar_2nd_2,
    Lvl_Bar_2nd_3,
    Lvl_Bar_2nd_5,
    Lvl_Bar_2nd_7,
    Lvl_Prison2,
    Lvl_Prison3,
    Lvl_Prison5,
    Lvl_Roof_2nd_1,
    Lvl_Roof_2nd_HandPlatform2,
}
