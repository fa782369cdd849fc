/// <summary>
/// Difficulty steps with spaced values 2 to 11; default(Difficulty), 0, names none of them.
/// </summary>
public enum Difficulty
{
    VeryEasy = 2,
    Easy = 4,
    Normal = 6,
    Hard = 8,
    VeryHard = 11
}
