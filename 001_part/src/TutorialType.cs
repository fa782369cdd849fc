/// <summary>
/// Serializable tutorial topics: attack, dodge, fire and parry, with None at 0.
/// </summary>
[System.Serializable]
public enum TutorialType
{
    None = 0,
    Attack,
    Dodge,
    Fire,
    Parry
}
