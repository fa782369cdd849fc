public enum BuildingEnum
{
    /// <summary>
    /// Lists building and scenery pieces, from street shops to metro and bar parts. None is 0, so
    /// default(BuildingEnum) is None. The rest count up from 1 in declaration order, so inserting a
    /// member shifts every later value.
    /// </summary>
    None = 0,
    Building_2,
    Building_3,
    GrafitiWall,
    CenterDrugs,
    DogChop,
    Donut,
    Elecktronicks,
    HappyChills,
    Market,
    RecordStudio,
    Restaurant,
    Tattoo,
    Metro_Wall,
    Metro_WallTiles,
    Metro_Train,
    Metro_TrainRailBg,
    Metro_FrontGround,
    Bar_Seats,
    Bar_Painting,
    Bar_Ceiling,
    Bar_Wall,
    Bar_Shadow,
    WallGraffiti2,
    WallBrick,
    Metro_Roof,
}
