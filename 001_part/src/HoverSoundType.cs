/// <summary>
/// Hover sound choices; NoSound comes first, so it is the default value.
/// </summary>
public enum HoverSoundType
{
    NoSound,
    DroidCam
}
