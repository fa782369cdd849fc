/// <summary>
/// Serializable object kinds: Empty, Camera at 1, and Other set apart at 99.
/// </summary>
[System.Serializable]
public enum ObjectType
{
    Empty = 0,
    Camera,
    Other = 99,
}
