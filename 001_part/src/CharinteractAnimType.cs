/// <summary>
/// Lists character interaction animations; Empty is 0 and so is the default.
/// </summary>
public enum CharInteractAnimType
{
    Empty = 0,
    Crouch,
    Kick,
}
