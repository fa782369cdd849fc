/// <summary>
/// Killzone kinds: Empty is 0 and the default, and Crush is 1.
/// </summary>
public enum KillzoneType
{
    Empty = 0,
    Crush


}
