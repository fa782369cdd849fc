/// <summary>
/// Transition directions between levels; NoTransition is 0 and the default.
/// </summary>
public enum LevelTransitionType
{
    NoTransition = 0,
    LeftToRight,
    RightToLeft,
    DownToUp,
    UpToDown,
}
