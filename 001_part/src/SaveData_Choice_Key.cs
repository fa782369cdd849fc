/// <summary>
/// Save keys for choices; prison mini levels start at 20, and End is 99.
/// </summary>
public enum SaveData_Choice_Key
{
    Empty = 0,

    Sidekick_Case1 = 1,

    Prison_MiniLevel_Inmate = 20,
    Prison_MiniLevel_Quiz,
    Prison_MiniLevel_GunFight,
    Prison_MiniLevel_Puzzle,

    End = 99
}
