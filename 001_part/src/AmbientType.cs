/// <summary>
/// Empty is zero and plays nothing.
/// </summary>
public enum AmbientType
{
    Empty,
    Rain
}
